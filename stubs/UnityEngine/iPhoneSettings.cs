// Stand-in for the engine's iPhoneSettings and iPhoneScreenOrientation: the screen orientation setting, only stored.
namespace UnityEngine
{
	public enum iPhoneScreenOrientation { Landscape = 3 }

	public static class iPhoneSettings
	{
		public static iPhoneScreenOrientation screenOrientation { get; set; }
	}
}
