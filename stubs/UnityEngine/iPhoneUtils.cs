// Stand-in for the engine's iPhoneUtils, iPhoneMovieControlMode and iPhoneMovieScalingMode: there is no movie player; PlayMovie returns at once.
namespace UnityEngine
{
	public enum iPhoneMovieControlMode { CancelOnTouch = 1 }

	public enum iPhoneMovieScalingMode { AspectFit = 1 }

	public static class iPhoneUtils
	{
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode, iPhoneMovieScalingMode scalingMode) { }
	}
}
