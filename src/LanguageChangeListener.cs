/*
 * Declares a component base with an overridable hook that receives the old and new language, and a
 * class attribute holding one file name.
 */
using UnityEngine;
using System;

public class LanguageChangeListener : MonoBehaviour {

	public virtual void OnLanguageChanged(Language oldLanguage, Language newLang) {

	}
}

[System.AttributeUsage ( System.AttributeTargets.Class, AllowMultiple = false )]
public class LanguageFileName : System.Attribute {
	public string Name {
		get;
		private set;
	}
	
	public LanguageFileName  (string name) {
		Name = name;
	}
}
