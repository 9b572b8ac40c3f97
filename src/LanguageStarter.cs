/*
 * At Start, sets LanguageManager's current language to the one held by the scene's
 * StatisticsController.
 */
using UnityEngine;

public class LanguageStarter : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StatisticsController stat = FindObjectOfType ( typeof ( StatisticsController ) ) as StatisticsController;
		LanguageManager.Instance.CurrentLanguage = stat.Language;
	}
}
