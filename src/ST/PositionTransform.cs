using UnityEngine;

namespace ST
{
	/// <summary>
	/// Moves an object evenly over the time. Relative: by the vector, in local space (the callers
	/// give differences of local positions). Otherwise: to the vector as a world position ("Target").
	/// </summary>
	public class PositionTransform : ITransform
	{
		private Vector3 vector;
		private float time;
		private bool relative;
		private float elapsed;
		private Vector3 start;

		public PositionTransform(Vector3 vector, float time, bool relative)
		{
			this.vector = vector;
			this.time = time;
			this.relative = relative;
		}

		public void Begin(GameObject obj)
		{
			elapsed = 0;
			start = relative ? obj.transform.localPosition : obj.transform.position;
		}

		public bool Step(GameObject obj, float deltaTime)
		{
			elapsed += deltaTime;
			float k = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
			if (relative)
			{
				obj.transform.localPosition = Vector3.Lerp(start, start + vector, k);
			}
			else
			{
				obj.transform.position = Vector3.Lerp(start, vector, k);
			}
			return k >= 1;
		}

		public void SetValue(string name, object value)
		{
			if (name != "Target") throw new System.ArgumentException(name);
			vector = (Vector3)value;
		}
	}
}
