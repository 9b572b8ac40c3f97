using UnityEngine;

/// <summary>
/// A menu's screen (its backdrop), closed and opened by its sprite animation during menu
/// transitions; it takes no events.
/// </summary>
public class ScreenBehavior : MenuElement
{
	private tk2dAnimatedSprite anim;
	private ActionDelegate acDelegate;

	void Awake()
	{
		anim = GetComponent<tk2dAnimatedSprite>();
	}

	public void playTransitionAnimation(ActionDelegate ac)
	{
		anim.Play(anim.clipId);
		anim.setWrapMode(tk2dSpriteAnimationClip.WrapMode.Once);
		acDelegate = ac;
		anim.animationCompleteDelegate = animationCompleteDelegate;
	}

	public void playTransitionAnimationBack(ActionDelegate ac)
	{
		anim.Play(anim.clipId);
		anim.setWrapMode(tk2dSpriteAnimationClip.WrapMode.OnceBack);
		acDelegate = ac;
		anim.animationCompleteDelegate = animationCompleteDelegate;
	}

	public void setLastFrame()
	{
		anim.Play(anim.clipId);
		setFrame(anim.getFrameCount() - 1);
	}

	public void setFrame(int frame)
	{
		anim.Play(anim.clipId);
		anim.SetFrame(frame);
		anim.Stop();
	}

	private void animationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		if (acDelegate != null)
		{
			acDelegate();
		}
	}
}
