// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame: one frame of a clip (a sprite id of the
// animated sprite's collection) that may fire the sprite's animationEventDelegate.
[System.Serializable]
public class tk2dSpriteAnimationFrame
{
	public int spriteId;
	public bool triggerEvent;
}
