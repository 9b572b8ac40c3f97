/*
 * Fades the alpha of the child sprite named "Glow" in or out linearly over a given time; Glow
 * starts a fade and Update advances it each frame.
 */
using UnityEngine;

public class GlowBehaviour : MonoBehaviour {
	public const float SHOW_TIME = 0.6f;
	public const float HIDE_TIME = 0.6f;

	private tk2dSprite sprite;
	
	private bool glow;
	private bool showGlow;
	private float timeGlow;
	private float timer;

	private void Start () {
		sprite = transform.Find("Glow").gameObject.GetComponent<tk2dSprite>();
		glow = false;
		timeGlow = 0;
		timer = 0;
		SetAlpha(0);
	}

	private void Update () {
		if (glow)
		{
			UpdateGlow();
		}
	}

	private void UpdateGlow()
	{
		timer -= Time.deltaTime;
		if (timer > 0)
		{
			// With a 0.6 s fade and 0.15 s elapsed (timer 0.45), showing gives alpha 0.25 and
			// hiding gives 0.75. The final frame snaps to exactly 1 or 0.
			float percent = showGlow ? (timeGlow-timer)/timeGlow : timer/timeGlow;
			SetAlpha(percent);
		}
		else
		{
			glow = false;
			float newAlpha = showGlow ? 1 : 0;
			SetAlpha(newAlpha);
		}
	}

	public void Glow(bool show, float time)
	{
		// A request matching the current visibility is ignored, and any alpha above zero counts as
		// visible. So a show on a partly faded-in glow does nothing.
		if (show && IsVisible() || !show && !IsVisible())
		{
			return;
		}
		glow = true;
		showGlow = show;
		timeGlow = time;
		timer = timeGlow;
	}

	public void SetColor(Color color, bool omitAlpha)
	{
		if (omitAlpha)
		{
			sprite.color = new Color (color.r, color.g, color.b, sprite.color.a);
		}
		else
		{
			sprite.color = color;
		}
	}

	public void SetAlpha (float percent)
	{
		Color cur = sprite.color;
		Color target = new Color (cur.r, cur.g, cur.b, percent);
		sprite.color = target;
	}

	private bool IsVisible()
	{
		return sprite.color.a > 0;
	}
}
