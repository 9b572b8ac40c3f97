/*
 * Shows translated text on the tk2dTextMesh of the same object. Each item registers with
 * LanguageManager at Start and unregisters when destroyed. Translate looks up entry id in the
 * manager's text table, passes it through AfterProcessing if one is set, and commits it to the
 * mesh.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class LanguageItem : MonoBehaviour {
	public delegate string TextProcessingDelegate( LanguageItem item, string text);
	
	#region editor properties
	[HideInInspector]
	private tk2dTextMesh text;
	
	public tk2dTextMesh Text {
		get {
			return text;
		}
	}
	
	[HideInInspector]
	public TextProcessingDelegate AfterProcessing;
	
	public bool ForceRecalculateBounds = false;
	public int id;
	public bool disableStandardProcessing;

	#endregion
	
	public void Awake() {
		text = GetComponent<tk2dTextMesh>();
	}
	
	// Use this for initialization
	void Start () {
		enabled = false;
		LanguageManager.Instance.RegisterItem(this);
	}
	
	void OnDestroy() {
		LanguageManager.Instance.UnregisterItem(this);
	}
	
	public void Translate() {

		// disableStandardProcessing reads the RawText table instead of Text for the same id.
		string translation = disableStandardProcessing? LanguageManager.Instance.RawText[id] : LanguageManager.Instance.Text[id];

		if (AfterProcessing != null) {
			// The hook's return value replaces the translation, so it must return the text to
			// show.
			translation = AfterProcessing(this, translation);
		}

		text.text = translation;
		text.Commit( ForceRecalculateBounds );
	}
}
