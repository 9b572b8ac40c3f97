using UnityEngine;

namespace ST
{
	/// <summary>
	/// Springs an object to a world position: it slows into the overshoot point during the first
	/// part (overshootPart) of the time, then comes back to the target in the rest.
	/// </summary>
	public class SpringPositionTransform : ITransform
	{
		private Vector3 target;
		private float time;
		private Vector3 overshoot;
		private float overshootPart;
		private float elapsed;
		private Vector3 start;

		public SpringPositionTransform(Vector3 target, float time, Vector3 overshoot, float overshootPart)
		{
			this.target = target;
			this.time = time;
			this.overshoot = overshoot;
			this.overshootPart = overshootPart;
		}

		public void Begin(GameObject obj)
		{
			elapsed = 0;
			start = obj.transform.position;
		}

		public bool Step(GameObject obj, float deltaTime)
		{
			elapsed += deltaTime;
			float k = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
			if (k < overshootPart)
			{
				float p = 1 - k / overshootPart;
				obj.transform.position = Vector3.Lerp(start, overshoot, 1 - p * p);
			}
			else
			{
				float q = overshootPart < 1 ? (k - overshootPart) / (1 - overshootPart) : 1;
				obj.transform.position = Vector3.Lerp(overshoot, target, q);
			}
			return k >= 1;
		}

		public void SetValue(string name, object value)
		{
			throw new System.ArgumentException(name);
		}
	}
}
