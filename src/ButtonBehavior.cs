/*
 * Turns pointer events into world coordinates with MenuCamera and uses them to give a tk2d
 * animated sprite a pressed state. CheckEvent decides whether the button claims an event, and
 * ProcessEvent then changes the shown frame and buttonActive. The transition methods play the
 * sprite's clip once, forwards or backwards, and keep a callback that runs when the clip
 * completes. While ForbidOpen is true, the first two frames raise events that move the sprite to
 * frame 2 and stop it. Awake must run first, because every other method uses anim.
 */
using UnityEngine;

public class ButtonBehavior : MenuElement
{
	private tk2dAnimatedSprite anim;
	private ActionDelegate acDelegate;
	public bool buttonActive = false;
	
	private bool forbidOpen = false;
	
	public override bool CheckEvent(MenuEvent _e)
	{
		Vector3 screenPos = MenuCamera.ScreenToWorldPoint(new Vector3(_e.X, _e.Y, 0));
		MenuEvent e = _e.Clone(); // Utwórzmy kopię zdarzenia i przeskalujmy ją
		e.X = screenPos.x;
		e.Y = screenPos.y;
		// A Press is claimed only inside the sprite bounds. A Move is claimed anywhere while the
		// button is pressed, so ProcessEvent can cancel the press once the pointer leaves.
		if (withinButtonRegion(e) && (e.Type == MenuEventType.Press))
			return true;
		if (buttonActive && (e.Type == MenuEventType.Move))
			return true;
		// Once a Move outside the bounds has cleared buttonActive, a later Release is no longer
		// claimed.
		if (buttonActive && (e.Type == MenuEventType.Release) && withinButtonRegion(e))
			return true;
		if (e.Type == MenuEventType.Click && withinButtonRegion(e))
			return true;
		return false;
	}
	
	public override void ProcessEvent(MenuEvent _e)
	{
		Vector3 screenPos = MenuCamera.ScreenToWorldPoint(new Vector3(_e.X, _e.Y, 0));
		MenuEvent e = _e.Clone();
		e.X = screenPos.x;
		e.Y = screenPos.y;
		if ((e.Type == MenuEventType.Press) && withinButtonRegion(e)) {
			setFrame(1);
			buttonActive = true;
		} else if (e.Type == MenuEventType.Release) {
			setFrame(BUTTON_FRAME.FRAME_NORMAL);
			buttonActive = false;
		} else if(e.Type == MenuEventType.Move) {
			if(!withinButtonRegion(e))
			{
				setFrame(BUTTON_FRAME.FRAME_NORMAL);
				buttonActive = false;
			}
		}
	}

	public void playTransitionAnimation(ActionDelegate ac)
	{
		anim.Play(anim.clipId);
		if (forbidOpen)
		{
			// These flags make frames 0 and 1 raise events for OnAnimationProgress. Changing them
			// alters the shared clip data, not a per-button copy.
			anim.CurrentClip.frames[0].triggerEvent = true;
			anim.CurrentClip.frames[1].triggerEvent = true;
		}
		anim.setWrapMode(tk2dSpriteAnimationClip.WrapMode.Once);
		acDelegate = ac;
		// The completion handler runs acDelegate, which is set just above.
		anim.animationCompleteDelegate = animationCompleteDelegate;
	}

	public void playTransitionAnimationBack(ActionDelegate ac)
	{
		anim.Play(anim.clipId);
		anim.setWrapMode(tk2dSpriteAnimationClip.WrapMode.OnceBack);
		acDelegate = ac;
		anim.animationCompleteDelegate = animationCompleteDelegate;
	}

	public bool ForbidOpen
	{
		get { return forbidOpen; }
		set
		{
			// Only a change from true to false unsubscribes the progress handler.
			if (forbidOpen && !value)
			{
				anim.animationEventDelegate -= OnAnimationProgress;
			}
			forbidOpen = value;
			if (forbidOpen)
			{
				// Removed first, so setting true twice adds it once.
				anim.animationEventDelegate -= OnAnimationProgress;
				anim.animationEventDelegate += OnAnimationProgress;
			}
		}
	}

	public void setLastFrame()
	{ 
		anim.Play(anim.clipId);
		// Example: on a clip of 5 frames this shows frame 4. Play followed by SetFrame and Stop
		// leaves the sprite frozen on that frame.
		anim.SetFrame(anim.getFrameCount()-1);
		anim.Stop();
	}
	public void setFrame(int frame)
	{ 
		anim.Play(anim.clipId);
		anim.SetFrame(frame);
		anim.Stop();
	}
 
	private bool withinButtonRegion(MenuEvent e)
	{
			// This is an inclusive test against the renderer's world-space bounds in X and Y only,
			// so callers must pass world coordinates.
			return (anim.renderer.bounds.min.x <= e.X &&
	                anim.renderer.bounds.min.y <= e.Y &&
	                anim.renderer.bounds.max.x >= e.X &&
	                anim.renderer.bounds.max.y >= e.Y);
	}
	
	private void animationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		// The callback is kept after it runs, so each later completion calls it again until a new
		// one is set.
		if( acDelegate != null)
		{
			Debug.Log("Uruchamiam delegata dla przycisku " + this.name);
			acDelegate();
		}
	}
	
	void Awake()
	{
		anim = GetComponent<tk2dAnimatedSprite>();
	}
	
	void Update()
	{
	}
	private void OnAnimationProgress(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		// Reaching frame 0 or 1 jumps to frame 2 and stops there, so the sprite rests on frame 2
		// and doesn't show the first two frames.
		if (frameNum < 2)
		{
			anim.SetFrame(2);
			anim.Stop();
		}
	}

}
