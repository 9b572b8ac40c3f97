// Stand-in for the engine's Screen: the size of the display, set by the host.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;

		// Host: the display size (default 960 x 640).
		public static void SetSize(int w, int h) { width = w; height = h; }
	}
}
