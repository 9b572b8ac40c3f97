// Stand-in for the engine's Debug log: writes to stderr only when Verbose is set.
namespace UnityEngine
{
	public static class Debug
	{
		public static bool Verbose;

		public static void Log(object message) { Write("", message); }
		public static void LogError(object message) { Write("error: ", message); }

		static void Write(string kind, object message)
		{
			if (Verbose) System.Console.Error.WriteLine(kind + message);
		}
	}
}
