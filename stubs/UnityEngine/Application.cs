// Stand-in for the engine's Application: scene loading, quitting, URLs and the platform settings.
namespace UnityEngine
{
	public enum ThreadPriority { High = 4 }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { set { } }
		public static ThreadPriority backgroundLoadingPriority { set { } }
		// the stand-in answers as the touch device whose back key arrives as Escape
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string persistentDataPath { get { return Engine.DataFolder; } }

		// The scene is loaded at the end of the current frame.
		public static void LoadLevel(string name) { Engine.pendingScene = name; Engine.pendingOp = null; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.pendingScene = name;
			return Engine.pendingOp = new AsyncOperation();
		}

		public static void Quit() { Engine.QuitRequested = true; }

		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }
	}
}
