/*
 * Starts the menu scene. On the first Start in the process, it plays the intro movie unless the
 * device reports one specific manufacturer and model pair, and four frames later loads the initial
 * menu. On later starts, it makes WorldSelectionMenu the initial menu and loads it at once. Update
 * drives two single-slot timers, one counted in seconds and one in frames. Each timer calls its
 * stored callback once when it reaches zero, and a new wait replaces the previous one.
 */
using UnityEngine;

public class MenuSceneOrder : MonoBehaviour {
	private WrapperPlugin wrapper;

	private float waitTime;
	private ActionDelegate waitListener;
	private ActionDelegate frameListener;

	private int frameCount;
	
	/// <summary>
	/// Static, so it stays false across reloads of this scene and the intro plays only once.
	/// </summary>
	private static bool firstRun = true;
	
	private AndroidJavaObject videoPlayback;
	
	public void Awake(){
		wrapper = (WrapperPlugin)FindObjectOfType(typeof(WrapperPlugin));
	}
	
	public void Start(){
		if(firstRun){
			StartIntro(OnIntroFinished);
	} else {
		MainMenuManager.Instance.InitActiveMenu = "WorldSelectionMenu";
		StartMenu(null);
	}
		firstRun = false;
	}
	
	public void Update(){
		// After firing, waitTime is at or below zero, so the callback is not called again.
		if(waitTime > 0.0f){
			waitTime -= Time.deltaTime;
			if(waitTime <= 0.0f){
				if(waitListener != null)
					waitListener();
			}	
		}
		
		if(frameCount > 0){
			frameCount--;
			if(frameCount == 0){
				if(frameListener != null)
					frameListener();
			}
		}
	}
	
	private void StartMenu(ActionDelegate listener){
		MainMenuManager.Instance.LoadInitMenu();
		Wait(0.1f, listener);
	}
	
	private void StartIntro(ActionDelegate listener){
		// The Java object is created on the first call and reused afterwards.
		if(videoPlayback == null){
			videoPlayback = new AndroidJavaObject("com.ralvavex.tapdelight.VideoPlay");
		}
		
		string manufacturer = videoPlayback.Call<string>("getPhoneManufacturer");
		string model = videoPlayback.Call<string>("getPhoneModel");
		
		// The movie is skipped only when both the manufacturer and the model match that pair.
		if(!manufacturer.Equals("motorola") || !model.Equals("MB525")) {
			Debug.Log("iPhoneUtils.PlayMovie");

			iPhoneUtils.PlayMovie("TDL_INTRO_final.mp4", Color.black, iPhoneMovieControlMode.CancelOnTouch, iPhoneMovieScalingMode.AspectFit);
		}
		
		WaitForFrames(4, listener);
	}
	
	private void StartWrapper(ActionDelegate listener){
		wrapper.RealAwake();
	}
	
	private void Wait(float time, ActionDelegate listener){
		waitTime = time;
		waitListener = listener;
	}
	
	private void WaitForFrames(int frames, ActionDelegate listener){
		frameCount = frames;
		frameListener = listener;
	}
	
	private void OnIntroFinished(){
		StartMenu(null);
	}
	
	private void OnWrapperLoaded(){
		StartMenu(null);
	}
}
