// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip: named frames played at fps with a wrap mode.
[System.Serializable]
public class tk2dSpriteAnimationClip
{
	// OnceBack plays the frames once from the last to the first.
	public enum WrapMode { Loop, Once, OnceBack }

	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30;
	public WrapMode wrapMode = WrapMode.Loop;
}
