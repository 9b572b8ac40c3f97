using UnityEngine;

namespace ST
{
	/// <summary>
	/// Does nothing for the given time; used to delay a listener or to pause inside a list.
	/// </summary>
	public class Wait : ITransform
	{
		private float time;
		private float elapsed;

		public Wait(float time)
		{
			this.time = time;
		}

		public void Begin(GameObject obj)
		{
			elapsed = 0;
		}

		public bool Step(GameObject obj, float deltaTime)
		{
			elapsed += deltaTime;
			return elapsed >= time;
		}

		public void SetValue(string name, object value)
		{
			throw new System.ArgumentException(name);
		}
	}
}
