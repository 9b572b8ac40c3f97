using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the texts of the current language by id: RawText as written in
/// Resources/Languages/&lt;Language&gt;.txt ("id&lt;TAB&gt;text" lines), Text after the scene's
/// TextProcessor. Changing the language reloads them, translates every registered LanguageItem and
/// tells each LanguageChangeListener. It starts in the saved language.
/// </summary>
public class LanguageManager : MonoBehaviour
{
	private static LanguageManager instance;
	private static GameObject container;

	private Language currentLanguage;
	private bool loaded;
	private Dictionary<int, string> text = new Dictionary<int, string>();
	private Dictionary<int, string> rawText = new Dictionary<int, string>();
	private List<LanguageItem> items = new List<LanguageItem>();

	public static LanguageManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = (LanguageManager)FindObjectOfType(typeof(LanguageManager));
				if (!instance)
				{
					container = new GameObject();
					container.name = "LanguageManager";
					instance = container.AddComponent(typeof(LanguageManager)) as LanguageManager;
				}
			}
			return instance;
		}
	}

	public void Awake()
	{
		// The game's text processor and language listener go with the manager unless the scene
		// has its own.
		if (!FindObjectOfType(typeof(TextProcessor))) gameObject.AddComponent<FlyMeTextProcessor>();
		if (!FindObjectOfType(typeof(LanguageChangeListener))) gameObject.AddComponent<FlyMeLanguageListener>();
		currentLanguage = (Language)PlayerPrefs.GetInt(Config.INDEX_LANGUAGE, 0);
	}

	public Language CurrentLanguage
	{
		get { return currentLanguage; }
		set
		{
			Language oldLanguage = currentLanguage;
			currentLanguage = value;
			Load();
			foreach (LanguageItem item in items.ToArray())
			{
				item.Translate();
			}
			foreach (LanguageChangeListener listener in FindObjectsOfType(typeof(LanguageChangeListener)))
			{
				listener.OnLanguageChanged(oldLanguage, value);
			}
		}
	}

	public Dictionary<int, string> Text
	{
		get
		{
			if (!loaded) Load();
			return text;
		}
	}

	public Dictionary<int, string> RawText
	{
		get
		{
			if (!loaded) Load();
			return rawText;
		}
	}

	/// <summary>The item shows its text at once and again on each change of language.</summary>
	public void RegisterItem(LanguageItem item)
	{
		items.Add(item);
		item.Translate();
	}

	public void UnregisterItem(LanguageItem item)
	{
		items.Remove(item);
	}

	private void Load()
	{
		TextProcessor processor = FindObjectOfType(typeof(TextProcessor)) as TextProcessor;
		TextAsset asset = (TextAsset)Resources.Load("Languages/" + currentLanguage);
		text.Clear();
		rawText.Clear();
		foreach (string line in asset.text.Split('\n'))
		{
			int tab = line.IndexOf('\t');
			if (tab < 0) continue;
			int id = Convert.ToInt32(line.Substring(0, tab));
			rawText[id] = line.Substring(tab + 1).TrimEnd('\r');
			text[id] = processor.ProcessText(id, rawText[id]);
		}
		loaded = true;
	}
}
