// Stand-in for the engine's AudioSource and AudioClip: plays for the clip's length, silently.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool playing;
		float start;

		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - start < clip.length); } }

		public void Play() { playing = true; start = Time.time; }

		public void Stop() { playing = false; }
	}
}
