/*
 * Sets up the loading screen. OnLoad hides whichever of several optional menu elements exist,
 * shows a randomly chosen translated hint in the "Hint" item, deactivates any pause or help
 * gameplay menu in the scene, and resizes the camera. OnUnload restores the camera. Awake records
 * whether a "Credits" object exists and the starting orthographic size; when that object exists,
 * camera sizing is skipped entirely.
 */
using UnityEngine;
using System;

public class LoadingMenu : MenuEventCallback{
	private bool inMenu;
	private float initCameraSize;
	private const int FIRST_HINT_ID = 219;
	private const int LAST_HINT_ID = 234;
	
	public void Awake(){
		// True when a "Credits" object is in the scene, in which case SetCameraSizeInGame does
		// nothing.
		inMenu = GameObject.Find("Credits") != null;
		// Saved so that OnUnload can put the camera back exactly.
		initCameraSize = MenuCamera.orthographicSize;
	}
	
	public override void OnLoad(){
		System.Random random = new System.Random();
		
		//tutaj napisane sa id z LanguageManager
		int[] hints = new int[]{
			FIRST_HINT_ID,
			220,
			221,
			222,
			
			223,
			224,
			225,
			226,
			
			227,
			228,
			229,
			230,
			
			231,
			232,
			233,
			LAST_HINT_ID,
			244
			,
            288
		};
		
		// Each of these elements is optional, and the key check skips any that are not present.
		if (Elements.ContainsKey("Diodes")){
			Elements["Diodes"].gameObject.SetActiveRecursively(false);
		}
        
		if (Elements.ContainsKey("ButtonLanguage")){
			Elements["ButtonLanguage"].gameObject.SetActiveRecursively(false);
		}
		
		if (Elements.ContainsKey("ButtonSound")){
			Elements["ButtonSound"].gameObject.SetActiveRecursively(false);
		}
		
		if (Elements.ContainsKey("StarsCounter")){
			Elements["StarsCounter"].gameObject.SetActiveRecursively(false);
		}
		
		if (Elements.ContainsKey("ScreenBlinds2")){
			Elements["ScreenBlinds2"].gameObject.SetActiveRecursively(false);
		}
		
		LanguageItem hintItem = this.transform.FindChild("Hint").GetComponent<LanguageItem>();
		// Next's upper bound is exclusive, so every index from 0 to Length-1, including the last
		// entry, can be picked.
		hintItem.id = hints[random.Next(0, hints.Length)];
		hintItem.Translate();
		
		PauseGameplayMenu pauseMenu = (PauseGameplayMenu)GameObject.FindObjectOfType(typeof(PauseGameplayMenu));
		HelpGameplayMenu helpMenu = (HelpGameplayMenu) GameObject.FindObjectOfType(typeof(HelpGameplayMenu));
		
		if(pauseMenu != null)
			pauseMenu.gameObject.SetActiveRecursively(false);
		if (helpMenu != null)
		    helpMenu.gameObject.SetActiveRecursively(false);
		
		SetCameraSizeInGame(true);
	}
	
	public override void OnUnload(){
		SetCameraSizeInGame(false);
	}
	
	/// <summary>
	/// Only screens with a width-to-height ratio below about 1.51 are resized. The size becomes
	/// size * 1.5 / aspect, which keeps the horizontal extent a 1.5 screen would show; at 1024x768
	/// (aspect 1.333), size 4 becomes 4.5. Passing false restores the size saved in Awake.
	/// </summary>
	protected void SetCameraSizeInGame(bool goToMenu){
		if(inMenu)return;
		
		float targetAspect = 1.5f;
		float menuAspect = (float)Screen.width/(float)Screen.height;
		
		if(menuAspect-targetAspect < 0.01f){
			if(goToMenu){
				float correctHeight = MenuCamera.orthographicSize*targetAspect;
				float correctSize = correctHeight/menuAspect;	
				MenuCamera.orthographicSize = correctSize;
			}else{
				MenuCamera.orthographicSize = initCameraSize;	
			}
		}
	}
}
