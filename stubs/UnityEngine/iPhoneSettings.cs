// Stand-in for the engine's iPhoneSettings and iPhoneScreenOrientation: the screen orientation setting, accepted and ignored.
namespace UnityEngine
{
	public enum iPhoneScreenOrientation { Landscape = 3 }

	public static class iPhoneSettings
	{
		public static iPhoneScreenOrientation screenOrientation { set { } }
	}
}
