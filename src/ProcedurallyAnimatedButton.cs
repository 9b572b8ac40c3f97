using UnityEngine;

/// <summary>
/// A button animated by code rather than by sprite frames: it shrinks a little while pressed and
/// grows back on release; a click calls OnClick.
/// </summary>
public class ProcedurallyAnimatedButton : MenuElement
{
	public enum EventType
	{
		Click
	}

	public delegate void ClickDelegate(ProcedurallyAnimatedButton button, EventType t);

	public event ClickDelegate OnClick;

	private const float PressedScale = 0.9f;
	private const float ScaleSpeed = 15.0f;

	private bool pressed;
	private bool animating;
	private Vector3 normalScale;
	private Vector3 targetScale;

	/// <summary>
	/// Stops the press animation, so the caller may set the scale itself.
	/// </summary>
	public void CancelTransform()
	{
		animating = false;
	}

	public override bool CheckEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press || e.Type == MenuEventType.Click)
		{
			return IsOver(renderer, e);
		}
		return pressed && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press)
		{
			pressed = true;
			normalScale = transform.localScale;
			AnimateTo(normalScale * PressedScale);
		}
		else if (e.Type == MenuEventType.Release || (e.Type == MenuEventType.Move && !IsOver(renderer, e)))
		{
			pressed = false;
			AnimateTo(normalScale);
		}
		else if (e.Type == MenuEventType.Click && OnClick != null)
		{
			OnClick(this, EventType.Click);
		}
	}

	public void Update()
	{
		if (!animating)
		{
			return;
		}
		transform.localScale = Vector3.Lerp(transform.localScale, targetScale, Mathf.Min(1.0f, ScaleSpeed * Time.deltaTime));
		if ((transform.localScale - targetScale).magnitude < 0.001f)
		{
			transform.localScale = targetScale;
			animating = false;
		}
	}

	private void AnimateTo(Vector3 scale)
	{
		targetScale = scale;
		animating = true;
	}
}
