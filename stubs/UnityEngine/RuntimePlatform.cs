// Stand-in for the engine's RuntimePlatform: the platforms the scripts ask about.
namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }
}
