/*
 * Hides the loading camera, background and spinner when its object wakes, finding each by name,
 * the same objects Loader shows during loading.
 */
using UnityEngine;

public class LoadingCameraBehaviour : MonoBehaviour {
	private GameObject loadingBackground;
	private GameObject loadingAnimation;
	private Camera loadingCamera;

	// Use this for initialization
	void Awake () {
		loadingCamera = GameObject.Find("LoadingCamera").camera;
		loadingCamera.enabled = false;

		loadingBackground = GameObject.Find("LoadingBackground");
		loadingBackground.renderer.enabled = false;

		loadingAnimation = GameObject.Find("LoadingAnimation");
		loadingAnimation.renderer.enabled = false;
	}
}
