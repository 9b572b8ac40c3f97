using UnityEngine;

namespace ST
{
	/// <summary>
	/// Fades an object in or out over the time (the alpha of its tk2dSprite, else of its material).
	/// Showing turns the renderer on and starts from transparent if it was off; hiding ends with the
	/// renderer off.
	/// </summary>
	public class VisiblityTransform : ITransform
	{
		private float time;
		private bool visible;
		private float elapsed;
		private float startAlpha;

		public VisiblityTransform(float time, bool visible)
		{
			this.time = time;
			this.visible = visible;
		}

		public void Begin(GameObject obj)
		{
			elapsed = 0;
			startAlpha = obj.renderer.enabled ? GetAlpha(obj) : 0;
			if (visible)
			{
				SetAlpha(obj, startAlpha);
				obj.renderer.enabled = true;
			}
		}

		public bool Step(GameObject obj, float deltaTime)
		{
			elapsed += deltaTime;
			float k = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
			SetAlpha(obj, Mathf.Lerp(startAlpha, visible ? 1 : 0, k));
			if (k >= 1 && !visible)
			{
				obj.renderer.enabled = false;
			}
			return k >= 1;
		}

		public void SetValue(string name, object value)
		{
			throw new System.ArgumentException(name);
		}

		private static float GetAlpha(GameObject obj)
		{
			tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
			return sprite != null ? sprite.color.a : obj.renderer.material.color.a;
		}

		private static void SetAlpha(GameObject obj, float alpha)
		{
			tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
			Color c = sprite != null ? sprite.color : obj.renderer.material.color;
			c.a = alpha;
			if (sprite != null) sprite.color = c;
			else obj.renderer.material.color = c;
		}
	}
}
