// Stand-in for 2D Toolkit's tk2dAnimatedSprite: a sprite that plays clips, advancing in Update at
// the clip's fps, honouring its wrap mode and calling the complete and frame-event delegates.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
	public int clipId;
	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	int shownFrame = -1;
	bool playing;

	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }

	public void Play()
	{
		Play(clipId);
	}

	public void Play(int id)
	{
		clipId = id;
		currentClip = clips[id];
		clipTime = 0;
		shownFrame = -1;
		playing = true;
		ShowFrame(FrameAt(0));
	}

	public void Stop()
	{
		playing = false;
	}

	public void SetFrame(int frame)
	{
		clipTime = currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.OnceBack ? currentClip.frames.Length - 1 - frame : frame;
		ShowFrame(frame);
	}

	public int getFrameCount()
	{
		return currentClip.frames.Length;
	}

	public void setWrapMode(tk2dSpriteAnimationClip.WrapMode mode)
	{
		currentClip.wrapMode = mode;
		ShowFrame(FrameAt((int)clipTime));
	}

	void Update()
	{
		if (!playing || currentClip == null)
			return;
		clipTime += Time.deltaTime * currentClip.fps;
		int step = (int)clipTime;
		if (currentClip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Loop && step >= currentClip.frames.Length)
		{
			ShowFrame(FrameAt(currentClip.frames.Length - 1));
			playing = false;
			if (animationCompleteDelegate != null)
				animationCompleteDelegate(this, clipId);
			return;
		}
		ShowFrame(FrameAt(step));
	}

	// The frame index shown after the given number of steps into the clip.
	int FrameAt(int step)
	{
		int count = currentClip.frames.Length;
		return currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.OnceBack ? count - 1 - step : step % count;
	}

	void ShowFrame(int frame)
	{
		if (frame == shownFrame)
			return;
		shownFrame = frame;
		tk2dSpriteAnimationFrame f = currentClip.frames[frame];
		spriteId = f.spriteId;
		if (f.triggerEvent && animationEventDelegate != null)
			animationEventDelegate(this, currentClip, f, frame);
	}
}
