// Stand-in for the engine's RuntimePlatform: the platforms the scripts ask about.
namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
}
