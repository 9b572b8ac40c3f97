using UnityEngine;

/// <summary>
/// The gameplay scene's animator: runs lists of simple transforms on objects, one after another,
/// each frame; several lists may run on one object at once. A cancelled list reports Canceled to
/// its listener in the next frame.
/// </summary>
public class TransformHelper : MonoBehaviour
{
	public enum TransformDelegateReason
	{
		TransformFinished,
		TransformListFinished,
		Canceled
	}

	public delegate void TransformDelegate(GameObject obj, ITransform transform, TransformDelegateReason reason);

	public interface ITransform
	{
		/// <summary>Called when the step starts on the object; the step takes its starting values here.</summary>
		void Begin(GameObject obj);

		/// <summary>Moves the step on by deltaTime seconds; returns true once the step is finished.</summary>
		bool Step(GameObject obj, float deltaTime);
	}

	private TransformRunner runner = new TransformRunner();

	public int AddTransform(GameObject obj, params ITransform[] transforms)
	{
		return AddTransform(obj, (TransformDelegate)null, transforms);
	}

	/// <summary>listener runs once the whole list has run.</summary>
	public int AddTransform(GameObject obj, ActionDelegate listener, params ITransform[] transforms)
	{
		return AddTransform(obj, delegate(GameObject o, ITransform t, TransformDelegateReason reason)
		{
			if (reason == TransformDelegateReason.TransformListFinished && listener != null)
			{
				listener();
			}
		}, transforms);
	}

	public int AddTransform(GameObject obj, TransformDelegate listener, params ITransform[] transforms)
	{
		return runner.Add(obj, listener == null ? null : (TransformRunner.StepDelegate)delegate(int id, GameObject o, ITransform t, TransformDelegateReason reason)
		{
			listener(o, t, reason);
		}, transforms);
	}

	public void Cancel(int id)
	{
		runner.Cancel(id, true);
	}

	public void Update()
	{
		runner.Update();
	}

	/// <summary>Does nothing for the given time.</summary>
	public class EmptyTransform : ST.Wait
	{
		public EmptyTransform(float time) : base(time)
		{
		}
	}

	/// <summary>Fades the alpha of the object's material to the given value.</summary>
	public class LinearAplhaTransform : ITransform
	{
		private float alpha;
		private float time;
		private float elapsed;
		private float start;

		public LinearAplhaTransform(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}

		public void Begin(GameObject obj)
		{
			elapsed = 0;
			start = obj.renderer.material.color.a;
		}

		public bool Step(GameObject obj, float deltaTime)
		{
			elapsed += deltaTime;
			float k = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
			Color c = obj.renderer.material.color;
			c.a = Mathf.Lerp(start, alpha, k);
			obj.renderer.material.color = c;
			return k >= 1;
		}
	}

	/// <summary>Fades the alpha of the object's tk2dSprite to the given value.</summary>
	public class tk2dLinearAplhaTransform : ITransform
	{
		private float alpha;
		private float time;
		private float elapsed;
		private float start;

		public tk2dLinearAplhaTransform(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}

		public void Begin(GameObject obj)
		{
			elapsed = 0;
			start = obj.GetComponent<tk2dSprite>().color.a;
		}

		public bool Step(GameObject obj, float deltaTime)
		{
			elapsed += deltaTime;
			float k = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
			tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
			Color c = sprite.color;
			c.a = Mathf.Lerp(start, alpha, k);
			sprite.color = c;
			return k >= 1;
		}
	}

	/// <summary>Scales the object (local scale) to the given size, from its own or a given start size.</summary>
	public class LinearSizeTransform : ITransform
	{
		private bool hasFrom;
		private Vector3 from;
		private Vector3 size;
		private float time;
		private float elapsed;
		private Vector3 start;

		public LinearSizeTransform(Vector3 size, float time)
		{
			this.size = size;
			this.time = time;
		}

		public LinearSizeTransform(Vector3 from, Vector3 size, float time) : this(size, time)
		{
			this.from = from;
			hasFrom = true;
		}

		public void Begin(GameObject obj)
		{
			elapsed = 0;
			start = hasFrom ? from : obj.transform.localScale;
		}

		public bool Step(GameObject obj, float deltaTime)
		{
			elapsed += deltaTime;
			float k = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
			obj.transform.localScale = Vector3.Lerp(start, size, k);
			return k >= 1;
		}
	}

	/// <summary>Moves the object evenly to the given world position.</summary>
	public class LinearPositionTransform : ST.PositionTransform
	{
		public LinearPositionTransform(Vector3 destination, float time) : base(destination, time, false)
		{
		}
	}

	/// <summary>
	/// Moves the object along a circle of the given radius around the center, the angle (radians)
	/// going evenly from the first to the second; the object keeps its depth.
	/// </summary>
	public class RotateAroundTransform : ITransform
	{
		private Vector3 center;
		private float distance;
		private float initAngle;
		private float endAngle;
		private float time;
		private float elapsed;

		public RotateAroundTransform(Vector3 center, float distance, float initAngle, float endAngle, float time)
		{
			this.center = center;
			this.distance = distance;
			this.initAngle = initAngle;
			this.endAngle = endAngle;
			this.time = time;
		}

		public void Begin(GameObject obj)
		{
			elapsed = 0;
		}

		public bool Step(GameObject obj, float deltaTime)
		{
			elapsed += deltaTime;
			float k = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
			float angle = Mathf.Lerp(initAngle, endAngle, k);
			obj.transform.position = new Vector3(center.x + distance * Mathf.Cos(angle),
				center.y + distance * Mathf.Sin(angle), obj.transform.position.z);
			return k >= 1;
		}
	}
}
