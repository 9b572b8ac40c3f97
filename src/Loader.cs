/*
 * Shows a loading screen while a scene loads asynchronously. Instance finds an existing Loader or
 * creates one on a new object, and Awake hides the loading camera, background and spinner and
 * keeps the object across scene loads. LoadScene picks a random hint, shows those visuals,
 * notifies delegateLoaderShow and starts the load; Update then spins the animation each frame
 * until the operation is done, when DoStart hides everything again.
 */
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour {
	
	private const float ANIMATION_SPEED = 0.05f; 
	
	private const int FIRST_HINT_ID = 219;
	private const int LAST_HINT_ID = 234;
	
	public OnLoaderShowDelegate delegateLoaderShow;

	private GameObject loadingBackground;
	private GameObject loadingAnimation;
	private Camera loadingCamera;

	private bool isLoading = false;
	
	private AsyncOperation async;

	private static Loader instance;
	private static GameObject container; 

	public static Loader Instance
	{
	    get {
	    	if (!instance) {
	        	instance = (Loader)FindObjectOfType(typeof(Loader));
	        	if (!instance)
	        	{
	        		container = new GameObject();
	        		container.name = "LoaderObject";
	          		instance = container.AddComponent(typeof(Loader)) as Loader;
	        	}
	    	}
	    	
	        return instance;


	    }
	}

	public void Awake()
	{
		DoStart();		
	}

	public void DoStart()
	{
		Application.backgroundLoadingPriority = ThreadPriority.High;
		
		loadingCamera = GameObject.Find("LoadingCamera").camera;
		loadingCamera.enabled = false;

		loadingBackground = GameObject.Find("LoadingBackground");
		loadingBackground.renderer.enabled = false;

		loadingAnimation = GameObject.Find("LoadingAnimation");
		loadingAnimation.renderer.enabled = false;
		
		DontDestroyOnLoad(gameObject);
	}

	private void Update()
	{
		if (isLoading)
		{
			DoUpdate(Time.deltaTime);
		}
	}

	public void DoUpdate(float dt)
	{
		Debug.Log("UPDATE");
		loadingAnimation.transform.RotateAroundLocal(new Vector3(0, 0, 1), ANIMATION_SPEED);

		if (async.isDone)
		{
			Debug.Log("KONIEC");
			isLoading = false;
			
			// DoStart is reused to hide the loading visuals again.
			DoStart();
		}
	}

	public void LoadScene(string levelNameToLoad)
	{
		LanguageItem loadhint = transform.FindChild("Hint").GetComponent<LanguageItem>();
		// Random.value * 15 truncates to 0 to 14, or 15 only when value is exactly 1, so ids run
		// 219 to 233, rarely 234.
		loadhint.id = FIRST_HINT_ID + (int)(Random.value * 15);
		loadhint.Translate();
		isLoading = true;
		
		loadingCamera.enabled = true;
		loadingBackground.renderer.enabled = true;
		loadingAnimation.renderer.enabled = true;
		
		if(delegateLoaderShow != null)
			delegateLoaderShow();
		
		StartCoroutine(LoadSceneCoroutine(levelNameToLoad));
	}
	
	IEnumerator LoadSceneCoroutine(string levelNameToLoad)
	{
		async = Application.LoadLevelAsync(levelNameToLoad);
		yield return async;
	}
}
