/*
 * Turns press events from an InputManager into press, click and hold callbacks for one collider,
 * by casting a ray from usedCamera through each press position and testing it against that
 * collider. Start subscribes and disables the component. OnPressStart claims the first finger that
 * hits the collider and enables Update. Update counts down the hold timer and the cooldown.
 * OnPressEnd fires OnClicked on release over the collider, and OnPressMove drops the hold when the
 * finger slides off. The handlers share the finger ids, where -1 means none, along with timeToHold
 * and toNextPress.
 */
using UnityEngine;

public class ClickItemBehaviour : MonoBehaviour {
	private InputManager inputManager;
	/// <summary>
	/// Finger id of the press that may become a click, or -1 when no press is tracked.
	/// </summary>
	private int idClick;
	private int idHold;
	private Collider currentCollider;
	private float timeToHold;
	/// <summary>
	/// Cooldown in seconds after a click or hold fires; while it is positive OnPressStart ignores
	/// new presses.
	/// </summary>
	private float toNextPress;
	
	public float HoldTime {
		get;
		set;
	}
	
	public float IntervalBetweenClicking {
		get;
		set;
	}
	
	public bool HoldEnabled {
		get;
		set;
	}
	
	public delegate void ClickItemEvent(ClickItemBehaviour behaviour);
	public ClickItemEvent OnClicked;
	public ClickItemEvent OnPressed;
	public ClickItemEvent OnHold;
	public Camera usedCamera;
	
	public void Start() {
		// Update only needs to run while a press or cooldown is active, so it stays off until
		// OnPressStart enables it.
		enabled = false;
		idClick = -1;
		idHold = -1;
		HoldTime = 0.7f;
		IntervalBetweenClicking = 0.7f;
		HoldEnabled = true;
		
		if (usedCamera == null) {
			usedCamera = Camera.main;
		}
		
		StartListening();
	}
	
	public void Update() {
		float dt = Time.deltaTime;
		if (toNextPress > 0) {
			toNextPress -= dt;
			// When the cooldown runs out and no hold is pending, Update switches off; a tracked
			// hold keeps it running.
			if (toNextPress < 0 && idHold == -1) {
				enabled = false;
			}
		}
		
		if (idHold != -1) {
			timeToHold -= dt;
			// With HoldTime 0.7 the hold fires on the first frame after 0.7 s of accumulated
			// deltaTime. Both ids are cleared, so the later release cannot also raise OnClicked.
			// The cooldown is set only when OnHold has a subscriber.
			if (timeToHold < 0) {
				idClick = -1;
				idHold = -1;
				if (OnHold != null) {
					toNextPress = IntervalBetweenClicking;
					OnHold(this);
				}
			}
		}
	}
	
	public void StartListening(Collider col) {
		currentCollider = col;
		
		// Binds to the first InputManager found in the scene; StopListening unsubscribes from this
		// same instance. A cancelled press is handled like a release.
		inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
		inputManager.delegateOnPressStarted += OnPressStart;
		inputManager.delegateOnPressEnded += OnPressEnd;
		inputManager.delegateOnPressCanceled += OnPressEnd;
        inputManager.delegateOnPressMoved += OnPressMove;
    }
	
	public void StartListening() {
		StartListening(collider);
	}
	
	public void StopListening() {
		inputManager.delegateOnPressStarted -= OnPressStart;
		inputManager.delegateOnPressEnded -= OnPressEnd;
		inputManager.delegateOnPressCanceled -= OnPressEnd;
        inputManager.delegateOnPressMoved -= OnPressMove;
        enabled = false;
	}
	
	void OnPressStart(Press[] p) {
		// Presses are ignored while the renderer is hidden.
		if (!renderer.enabled) {
			return;
		}
		
		if (toNextPress > 0)
			return;
		
		
		// Only one finger is tracked at a time, and the first press in the array whose ray hits
		// the collider wins. With HoldEnabled false, idHold stays -1 and only a click is possible.
		if (idClick == -1 && idHold == -1) {
			Camera cam = usedCamera;
			float far = cam.far;
			foreach (Press pr in p) {
				Vector3 pos = new Vector3(pr.position.x, pr.position.y, 0);
				Ray ray = cam.ScreenPointToRay(pos); 
                RaycastHit info;
				if (currentCollider.Raycast(ray, out info, far)) {
					idClick = pr.fingerId;
					if (HoldEnabled) {
						idHold = pr.fingerId;
						timeToHold = HoldTime;
					}
					if (OnPressed != null) {
						OnPressed(this);
					}
                    enabled = true;
                    return;
				}
			}
		}
	}
	
	void OnPressEnd(Press[] p) {
		if (idClick != -1) {
			foreach (Press pr in p) {
				if (pr.fingerId == idClick) {
					Camera cam = usedCamera;
					Vector3 pos = new Vector3(pr.position.x, pr.position.y, 0);
					Ray ray = cam.ScreenPointToRay(pos);
                    RaycastHit info;
					float far = cam.far;
					// A click needs the release point to be over the collider as well; tracking is
					// cleared whether or not it is.
					if (currentCollider.Raycast(ray, out info, far)) {
						if (OnClicked != null) {
							toNextPress = IntervalBetweenClicking;
							OnClicked(this);
						}
					}
					
					idClick = -1;
					idHold = -1;
				}
				
				if (pr.fingerId == idHold) {
					idClick = -1;
					idHold = -1;
				}
			}
		}
	}
	
	void OnPressMove(Press[] p) {
		foreach (Press pr in p) {
			if (pr.fingerId == idHold) {
				Camera cam = usedCamera;
				Vector3 pos = new Vector3(pr.position.x, pr.position.y, 0);
				Ray ray = cam.ScreenPointToRay(pos);
                RaycastHit info;
				float far = cam.far;
				// Sliding off the collider cancels only the hold; idClick stays set, so releasing
				// back over the collider still produces a click.
				if (!currentCollider.Raycast(ray, out info, far)) {
					idHold = -1;
					enabled = false;
				}
			}
		}
	}
}
