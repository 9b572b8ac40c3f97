// Stand-in for the engine's AndroidJavaObject: there is no Java device here; calls do nothing and answer empty.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }

		// A string answer is empty, anything else its default.
		public T Call<T>(string methodName, params object[] args) { return typeof(T) == typeof(string) ? (T)(object)"" : default(T); }
	}
}
