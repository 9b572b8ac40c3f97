/*
 * Sizes and shows a yes/no dialog, then reports which button was pressed. A caller passes text, a
 * button mask and a callback to Set. Set grows the window to fit the text's line breaks and shows
 * only the requested buttons. Menu events then arrive through OnEventEnd, which sends a Yes click
 * as YES and a No click or Back as NO to the stored callback.
 */
using UnityEngine;

public class DialogWindowManager : MenuEventCallback
{	
	/// <summary>
	/// Bit flags for Set's buttons mask; YES | NO (3) shows both buttons.
	/// </summary>
	public const int YES = 1;
	public const int NO = 2;
	
	public delegate void DialogDelegate (DialogWindowManager dialog, int button);
	
	/// <summary>
	/// Captured in Awake, before any caller repositions the dialog, so callers can reuse its
	/// original z.
	/// </summary>
	public Vector3 InitialPosition {get; private set;}
	/// <summary>
	/// Stored by OnEventEnd and invoked only from OnMenuChanged.
	/// </summary>
	private ActionDelegate listener = null;
	/// <summary>
	/// One callback slot; each Set call replaces the previous one.
	/// </summary>
	private DialogDelegate dialogListener = null;
	
	void Start () {
	
	}
	
	public void Awake()
	{
		InitialPosition = transform.position;
		enabled = true;
	}
	
	
	// Update is called once per frame
	public void Update () {
	
	}
	
	public override void OnLoad()
	{		
	}

	/// <summary>
	/// Returning true lets the event proceed without any action at its start; all handling is in
	/// OnEventEnd.
	/// </summary>
	public override bool OnEventStart (MenuElement element, MenuEvent evt, ActionDelegate listener)
	{
		return true;
	}
	
	public override bool OnEventEnd (MenuElement element, MenuEvent evt, ActionDelegate listener)
	{
		this.listener = listener;
		if (evt.Type == MenuEventType.Click) {
			if (element.name == "YesButton") {
				return OnYesButton ();
			}
			else if (element.name == "NoButton") {
				return OnNoButton ();
			}
		}
		// Back counts as a No answer, so the callback gets NO.
		if (evt.Type == MenuEventType.Back) {
			OnNoButton();
		}
		return true;
	}
	
	/// <summary>
	/// Back is consumed even when no element handled it; other uncaught events return false.
	/// </summary>
	public override bool OnUncaughtEvent (MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Counts line breaks, not lines: explicit newlines plus one wrap every lineCharacters
	/// characters. A 25-character string with no newline and lineCharacters 10 counts at i = 9 and
	/// i = 19, giving 2. A single short line gives 0, so the window keeps scale 1.
	/// </summary>
	static long CountLinesInString (string s,int lineCharacters)
	{
		int count = 0;
		char[] tab = s.ToCharArray ();
		for (int i = 0; i < tab.Length; i++) {
			if (tab [i] == '\n') {
				count++;
			} 
			else 
				if (i % lineCharacters == lineCharacters - 1) {
				count++;
			}
		}
		Debug.Log ("CountLinesInString " + count);
		return count;
	}
	
	public void Set (string text, int buttons, DialogDelegate listener)
	{
		// Expects child objects named Dialog, Window, YesButton and NoButton.
		tk2dTextMesh txt = transform.FindChild ("Dialog").GetComponent<tk2dTextMesh> ();
		txt.text = text;
		txt.Commit ();
		
		float lineHeight = 50f;
		// A scale factor: each counted line adds 0.12 to the window's height. Example: 3 lines
		// gives 0.36, so the window scale Y is 1.36.
		float extraScale = CountLinesInString (text, txt.lineCharacters) * 0.12f;
		transform.FindChild ("Window").localScale = new Vector3 (2.5f, extraScale + 1f, 1f);
		// The window and the buttons are offset by extraScale * lineHeight / 2 in opposite
		// directions, so the window grows both up and down. With 0.36 the window moves up 9 and
		// the buttons move down 9.
		transform.FindChild ("Window").localPosition = new Vector3 (-82f, 55f + extraScale * lineHeight / 2, 1f);
		
		
		dialogListener = listener;
		SetElementEnabled ("YesButton", (buttons & YES) != 0);
		SetElementEnabled ("NoButton", (buttons & NO) != 0);
		// Only a shown button is repositioned below the grown window; a hidden one keeps its old
		// position.
		if ((buttons & YES) != 0) 
		{
			transform.FindChild ("YesButton").localPosition = new Vector3 (-60, -30f - extraScale * lineHeight / 2, 0);
		}
		if ((buttons & NO) != 0) {
			transform.FindChild ("NoButton").localPosition = new Vector3 (60, -30f - extraScale * lineHeight / 2, 0);
		}
	}
	
	/// <summary>
	/// Toggles event response, activation and rendering together, so a hidden button neither draws
	/// nor takes clicks.
	/// </summary>
	private void SetElementEnabled (string name, bool enabled)
	{
		if (enabled) 
		{
			MenuElement element = Elements [name];
			element.ResponseForEvents = true;
			element.gameObject.SetActiveRecursively (true);
			element.renderer.enabled = true;
		} else {
			MenuElement element = Elements [name];
			element.ResponseForEvents = false;
			element.gameObject.SetActiveRecursively (false);
			element.renderer.enabled = false;
		}
	}
	
	private void OnMenuChanged (string source,string destination)
	{
		if (listener != null)
		{
			listener();
		}
	}
	
	private bool OnNoButton ()
	{
		if (dialogListener != null)
			dialogListener (this, NO);
		return true;
	}
	
	private bool OnYesButton ()
	{
		if (dialogListener != null)
			dialogListener (this, YES);
		return true;
	}
}
