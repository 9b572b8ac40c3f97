using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the named sounds and music (clips from Resources "Sounds/<name>"), each on its own
/// AudioSource; music loops. Nothing plays while Enabled is false. Enabled starts from the saved
/// sound switch.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;
	private static GameObject container;

	private bool enabledSound = true;
	private Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();
	private AudioSource music;
	private string musicName;

	public static SoundManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
				if (!instance)
				{
					container = new GameObject();
					container.name = "SoundManager";
					instance = container.AddComponent(typeof(SoundManager)) as SoundManager;
				}
			}
			return instance;
		}
	}

	public void Awake()
	{
		enabledSound = PlayerPrefs.GetInt(Config.INDEX_SOUND_ENABLED, 1) == 1;
	}

	/// <summary>Switching off stops every sound and the music; switching on starts the music again.</summary>
	public bool Enabled
	{
		get { return enabledSound; }
		set
		{
			enabledSound = value;
			if (!value)
			{
				foreach (AudioSource source in sources.Values) source.Stop();
				if (music != null) music.Stop();
			}
			else if (music != null && !music.isPlaying)
			{
				music.Play();
			}
		}
	}

	/// <summary>Plays the sound unless it is playing already.</summary>
	public void PlaySound(string name)
	{
		Play(name, 1f, false, false);
	}

	public void PlaySound(string name, float volume)
	{
		Play(name, volume, false, false);
	}

	public void PlaySound(string name, bool loop)
	{
		Play(name, 1f, loop, false);
	}

	/// <summary>Plays the sound from its start even if it is playing already.</summary>
	public void ForcePlaySound(string name)
	{
		Play(name, 1f, false, true);
	}

	public void ForcePlaySound(string name, float volume)
	{
		Play(name, volume, false, true);
	}

	public void StopSound(string name)
	{
		if (sources.ContainsKey(name)) sources[name].Stop();
	}

	/// <summary>Loops the named music; the same music already playing goes on.</summary>
	public void PlayMusic(string name)
	{
		if (music == null) music = gameObject.AddComponent<AudioSource>();
		if (musicName == name && music.isPlaying) return;
		music.Stop();
		music.clip = Resources.Load("Sounds/" + name) as AudioClip;
		musicName = name;
		music.loop = true;
		if (enabledSound) music.Play();
	}

	private void Play(string name, float volume, bool loop, bool force)
	{
		if (!enabledSound) return;
		if (!sources.ContainsKey(name))
		{
			AudioSource created = gameObject.AddComponent<AudioSource>();
			created.clip = Resources.Load("Sounds/" + name) as AudioClip;
			sources[name] = created;
		}
		AudioSource source = sources[name];
		if (source.isPlaying && !force) return;
		source.Stop();
		source.volume = volume;
		source.loop = loop;
		source.Play();
	}
}
