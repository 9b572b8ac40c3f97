/*
 * Shows and hides two hand sprites on the HUD: a move hand with four arrows, and a tap hand with a
 * circle that fades in, then blinks until it is hidden. Every fade is a TransformHelper alpha
 * transform, and the completion callbacks chain the steps: fade-in, then repeated fade-out and
 * fade-in, then a final hide. The flags moveShown and hideTapAfterBlink are read inside those
 * callbacks to decide whether to continue or stop. Awake must run before any show or hide call,
 * because it looks up every object it uses.
 */
using UnityEngine;

public class HandsBehaviour : MonoBehaviour {
    private AvatarCameraBehaviour cameraBehaviour;
    private TransformHelper transformHelper;
    private Camera usedCamera;
    private Vector3 moveHandPosition;
    private Vector3 tapHandPosition;
    private GameObject moveHand;
    private GameObject moveArrow1;
    private GameObject moveArrow2;
    private GameObject moveArrow3;
    private GameObject moveArrow4;
    private GameObject tapHand;
    private GameObject tapCircle;
    /// <summary>
    /// Seconds for each half of a blink, either the fade-out or the fade-in. Awake sets it to 0.7,
    /// so one blink cycle is 1.4 s.
    /// </summary>
    private float blinkTime;
    /// <summary>
    /// Set by HideTapHand and cleared by ShowTapHand. Each tap callback reads it to choose between
    /// fading the tap hand out and continuing to blink.
    /// </summary>
    private bool hideTapAfterBlink;
    private bool isTapShowing;
    /// <summary>
    /// Guards HideMoveHand, so that a second hide call does not queue a second set of fades and
    /// callbacks.
    /// </summary>
    private bool moveShown;

    // Use this for initialization
	public void Awake () {
        cameraBehaviour = FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour;
        transformHelper = FindObjectOfType(typeof(TransformHelper)) as TransformHelper;

        // Both hand positions are derived from this HUD camera's centre, orthographic size and
        // aspect.
        usedCamera = GameObject.Find("HUD Camera").camera;

        // GameObject.Find matches only active objects, so these hierarchy paths must exist and be
        // active when Awake runs.
        moveHand = GameObject.Find("Hands/MoveHand/Hand");
        moveArrow1 = GameObject.Find("Hands/MoveHand/Arrow1");
        moveArrow2 = GameObject.Find("Hands/MoveHand/Arrow2");
        moveArrow3 = GameObject.Find("Hands/MoveHand/Arrow3");
        moveArrow4 = GameObject.Find("Hands/MoveHand/Arrow4");
        tapHand = GameObject.Find("Hands/TapHand/Hand");
        tapCircle = GameObject.Find("Hands/TapHand/Tap");

        blinkTime = 0.7f;

        moveShown = false;
        isTapShowing = false;
	}

    public void ShowMoveHandImmediately(Vector3 position) {
        // Moving the parent object moves the hand and all four arrows together.
        GameObject.Find("Hands/MoveHand").transform.position = position;

        moveHand.renderer.enabled = true;
        moveArrow1.renderer.enabled = true;
        moveArrow2.renderer.enabled = true;
        moveArrow3.renderer.enabled = true;
        moveArrow4.renderer.enabled = true;

        // HideMoveHand leaves these sprites at alpha 0. Resetting them to opaque white lets a
        // later show become visible again.
        moveHand.GetComponent<tk2dSprite>().color = Color.white;
        moveArrow1.GetComponent<tk2dSprite>().color = Color.white;
        moveArrow2.GetComponent<tk2dSprite>().color = Color.white;
        moveArrow3.GetComponent<tk2dSprite>().color = Color.white;
        moveArrow4.GetComponent<tk2dSprite>().color = Color.white;

        moveShown = true;
    }

    public void ShowMoveHandImmediately() {
        CalculateMoveHandPosition();
        ShowMoveHandImmediately(moveHandPosition);
    }

    public void HideMoveHand() {
        if (!moveShown) {
            return;
        }
        moveShown = false;

        // Only the hand's fade carries OnMoveHandHidden. All five fades last 0.3 s, so the
        // renderers are switched off once every sprite has reached zero alpha.
        transformHelper.AddTransform(moveHand, OnMoveHandHidden, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, 0.3f) });
        transformHelper.AddTransform(moveArrow1, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, 0.3f) });
        transformHelper.AddTransform(moveArrow2, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, 0.3f) });
        transformHelper.AddTransform(moveArrow3, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, 0.3f) });
        transformHelper.AddTransform(moveArrow4, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, 0.3f) });
    }

    public void ShowTapHand() {
        CalculateTapHandPosition();
        GameObject.Find("Hands/TapHand").transform.position = tapHandPosition;

        //hand and circle enabled, change color to transparent
        tapHand.renderer.enabled = true;
        tapCircle.renderer.enabled = true;
        // Starting at alpha 0 makes the 0.3 s fade to 1 visible.
        tapHand.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        tapCircle.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        // Only the hand's fade-in has a callback, and that callback starts the blink chain or a
        // pending hide.
        transformHelper.AddTransform(tapHand, OnShowTapHand, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(1.0f, 0.3f) });
        transformHelper.AddTransform(tapCircle, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(1.0f, 0.3f) });

        isTapShowing = true;
        // Clears any hide that was requested earlier, so the new show is not cancelled by it.
        hideTapAfterBlink = false;
    }

    public void HideTapHand() {
        // No fade starts here. The flag takes effect at the next tap callback: the end of the
        // fade-in, a blink fade-in, or a blink fade-out.
        hideTapAfterBlink = true;
    }

    public void Hide() {
        HideMoveHand();
        HideTapHand();
    }

    public void HideImmediately() {
        moveHand.renderer.enabled = false;
        moveArrow1.renderer.enabled = false;
        moveArrow2.renderer.enabled = false;
        moveArrow3.renderer.enabled = false;
        moveArrow4.renderer.enabled = false;
        tapHand.renderer.enabled = false;
        tapCircle.renderer.enabled = false;
    }

    public void CalculateMoveHandPosition() {
        float marginLeft = 2.0f * cameraBehaviour.BorderLeftWorld / cameraBehaviour.VisibleWidth;
        float marginUp = 2.0f * cameraBehaviour.BorderUpWorld / cameraBehaviour.VisibleHeight;
        float cameraSizeY = usedCamera.orthographicSize;
        float cameraSizeX = cameraSizeY * usedCamera.aspect;
        // The move hand sits at the HUD camera's x and y, on z 0.
        moveHandPosition = new Vector3(usedCamera.transform.position.x, usedCamera.transform.position.y, 0.0f);
    }

    public void CalculateTapHandPosition() {
        float marginLeft = 2.0f * cameraBehaviour.BorderLeftWorld / cameraBehaviour.VisibleWidth;
        float marginUp = 2.0f * cameraBehaviour.BorderUpWorld / cameraBehaviour.VisibleHeight;
        float cameraSizeY = usedCamera.orthographicSize;
        float cameraSizeX = cameraSizeY * usedCamera.aspect;
        // With orthographicSize 5 and aspect 1.6, cameraSizeX is 8. With BorderLeftWorld 1 and
        // VisibleWidth 10, marginLeft is 0.2, so x is camera x − 0.8 × 0.8 × 8 = camera x − 5.12.
        // With marginUp also 0.2, y is camera y − 0.6 × 0.8 × 5 = camera y − 2.4, toward the lower
        // left.
        tapHandPosition = new Vector3(usedCamera.transform.position.x - 0.8f * (1.0f - marginLeft) * cameraSizeX,
            usedCamera.transform.position.y - 0.6f * (1.0f - marginUp) * cameraSizeY, 0.0f);
        GameObject.Find("Hands/TapHand").transform.position = tapHandPosition;
    }

    private void OnMoveHandHidden() {
        moveHand.renderer.enabled = false;
        moveArrow1.renderer.enabled = false;
        moveArrow2.renderer.enabled = false;
        moveArrow3.renderer.enabled = false;
        moveArrow4.renderer.enabled = false;
    }

    private void OnShowTapHand() {
        isTapShowing = false;
        // A hide requested during the fade-in fades the tap hand out straight away instead of
        // starting to blink.
        if (hideTapAfterBlink) {
            DoHideTapHand();
        } else {
            StartBlinking();
        }
    }

    private void OnHiddenTapHand() {
        tapHand.renderer.enabled = false;
        tapCircle.renderer.enabled = false;
    }

    private void StartBlinking() {
        // Both fades last blinkTime, so one callback on the circle is enough to continue the
        // chain.
        transformHelper.AddTransform(tapHand, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, blinkTime) });
        transformHelper.AddTransform(tapCircle, OnBlinkHidden, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, blinkTime) });
    }

    private void OnBlinkShow() {
        // Runs after a blink fade-in. A pending hide starts the 0.3 s fade-out, and otherwise the
        // next blink fade-out begins.
        if (hideTapAfterBlink) {
            DoHideTapHand();
        } else {
            transformHelper.AddTransform(tapHand, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, blinkTime) });
            transformHelper.AddTransform(tapCircle, OnBlinkHidden, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, blinkTime) });
        }
    }

    /// <summary>
    /// Runs at the end of each blink fade-out. A pending hide takes effect here by switching the
    /// tap hand's renderers off at once, so after HideTapHand the tap hand can stay visible for up
    /// to one full blink cycle (2 × blinkTime, 1.4 s).
    /// </summary>
    private void OnBlinkHidden() {
        if (hideTapAfterBlink) {
            OnHiddenTapHand();
        } else {
            transformHelper.AddTransform(tapHand, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(1.0f, blinkTime) });
            transformHelper.AddTransform(tapCircle, OnBlinkShow, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(1.0f, blinkTime) });
        }
    }

    private void DoHideTapHand() {
        // The renderers are switched on so that the fade-out is drawn. OnHiddenTapHand, run at the
        // end of the hand's fade, switches them off again.
        tapHand.renderer.enabled = true;
        tapCircle.renderer.enabled = true;
        transformHelper.AddTransform(tapHand, OnHiddenTapHand, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, 0.3f) });
        transformHelper.AddTransform(tapCircle, new TransformHelper.ITransform[] { new TransformHelper.tk2dLinearAplhaTransform(0.0f, 0.3f) });
    }
}
