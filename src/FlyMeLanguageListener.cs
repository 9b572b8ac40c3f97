/*
 * Responds to a language change by searching the scene for its PluginFactory.
 */
using UnityEngine;

public class FlyMeLanguageListener : LanguageChangeListener {
	public override void OnLanguageChanged (Language oldLanguage, Language newLang)
	{
		PluginFactory plugin = FindObjectOfType(typeof(PluginFactory)) as PluginFactory;
	}
}
