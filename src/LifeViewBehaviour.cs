/*
 * Shows the life recharge fill and plays a pulse when a life comes back, on behalf of the
 * LifeBehaviour it finds at Start. It registers as that object's view, drops itself when disabled
 * or destroyed, and reports a pulse cut short. DrawRechargeProcess slides the "Content" child and
 * its texture to show a fill ratio. Animate runs four steps of 0.3 seconds that grow and shrink
 * the object twice, then calls the callback it was given.
 */
using UnityEngine;

public class LifeViewBehaviour : MonoBehaviour {
	private LifeBehaviour lifeBehaviour;
	private Renderer contentRenderer;
	private Transform contentTransform;
	private ActionDelegate OnAnimationFinished;

	private bool animate;
	/// <summary>
	/// Pulse step from 0 to 3; timer holds the seconds left in the step.
	/// </summary>
	private int animStep;
	private float timer;

	private const float SCALE_TIME = 0.3f;
	/// <summary>
	/// 1.3; constants may refer to ones declared later.
	/// </summary>
	private const float MAX_SCALE = 1.0f + DELTA_SCALE;
	private const float MIN_SCALE = 1.0f;
	private const float DELTA_SCALE = 0.3f;

	// Use this for initialization
	void Start () {
		Debug.Log("LifeViewBehaviour Start");
		//Instancia manager que controla a lógica de recarregar vidas
		lifeBehaviour = FindObjectOfType(typeof(LifeBehaviour)) as LifeBehaviour;
		lifeBehaviour.SetView(this);

		contentTransform = transform.FindChild("Content");
		// A "Content" child with a MeshRenderer must exist, or setup fails here.
		contentRenderer = contentTransform.GetComponent<MeshRenderer>();

		animate = false;

		DrawRechargeProcess(1);
	}

	void OnDestroy() {
		Debug.Log("LifeViewBehaviour OnDestroy");
		// If the view goes away in the middle of the animation, the logic is told so the next
		// recharge still starts. Before Start there is no logic to tell.
		if (lifeBehaviour == null) {
			return;
		}
		lifeBehaviour.SetView(null);

		if (animate) {
			lifeBehaviour.AnimationInterrupted();
		}
	}

	/// <summary>
	/// Disabling drops the view the same way as destroying does; OnEnable registers it again.
	/// </summary>
	void OnDisable() {
		Debug.Log("LifeViewBehaviour OnDisable");
		if (lifeBehaviour == null) {
			return;
		}
		lifeBehaviour.SetView(null);
	
		if (animate) {
			lifeBehaviour.AnimationInterrupted();
		}
	}

	void OnEnable() {
		Debug.Log("LifeViewBehaviour OnEnable");
		// Before Start there is no LifeBehaviour yet, and Start registers the view itself.
		if (lifeBehaviour != null) {
			lifeBehaviour.SetView(this);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (animate) {
			DoAnimate();
		}
	}

	public void DrawRechargeProcess(float ratio) {		
		// The texture moves by ratio - 1. For example, a ratio of 0.25 gives an offset of -0.75,
		// and 1 gives 0.
		Vector2 offset = new Vector2(0, -1 + ratio);
		// sharedMaterial changes the material itself, so every renderer using it shows the same
		// offset.
		contentRenderer.sharedMaterial.SetTextureOffset("_MainTex", offset);

		float height = contentRenderer.transform.localScale.z;
		Vector3 localPos = contentTransform.localPosition;
		// The child sinks by the unfilled share of its z scale; at a ratio of 1 it sits at 0.
		localPos = new Vector3 (localPos.x, - (1 - ratio) * height, localPos.z);
		contentTransform.localPosition = localPos;
	}

	public void Animate(ActionDelegate OnAnimationFinished) {
		this.OnAnimationFinished = OnAnimationFinished;
		animate = true;
		SetAnimationStep(0);

		SoundManager.Instance.ForcePlaySound("Achievement", 0.7f);
	}

	private void FinishAnimation() {
		animate = false;
		// The callback stored by Animate must be non-null here.
		OnAnimationFinished();
	}

	private void DoAnimate() {

		float dt = Time.deltaTime;
		timer -= dt;

		// The frame that crosses zero only advances the step, so each step ends at its full scale
		// value from the frame before.
		if (timer < 0) {

			if (animStep == 3) {
				FinishAnimation();
			}
			else {
				SetAnimationStep(animStep + 1);
			}
			return;
		}

		switch (animStep) {
		case 0:
		case 2:
			// Grows from 1 to 1.3 over the step. For example, with 0.15 seconds left, 1 + 0.15 *
			// 0.3 / 0.3 = 1.15.
			float scale = MIN_SCALE + (SCALE_TIME - timer) * DELTA_SCALE / SCALE_TIME;
			transform.localScale = new Vector3(scale, scale, 1);
			break;
		case 1:
		case 3:
			// Shrinks from 1.3 back to 1 over the step.
			scale = MAX_SCALE - (SCALE_TIME - timer) * DELTA_SCALE / SCALE_TIME;
			transform.localScale = new Vector3(scale, scale, 1);
			break;
		}
	}

	private void SetAnimationStep(int step) {
		animStep = step;
		timer = SCALE_TIME;
	}
}
