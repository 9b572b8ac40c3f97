/*
 * Plays a two-stage grow-then-shrink animation and then destroys the object. ShowEffect starts a
 * timed stage, and Update counts the timer down and rescales the object each frame. When a stage
 * ends, NextEffect picks the next one, going UPSCALE, then DOWNSCALE, then NONE, and at NONE the
 * game object is removed. Start resets to NONE, so nothing animates until ShowEffect is called
 * from outside. The collider is fetched in Start, so ShowEffect with a real stage needs Start to
 * have run first.
 */
using UnityEngine;

public class DisappearEffect : MonoBehaviour {
    public enum Effect {  NONE, UPSCALE, DOWNSCALE };

    private const float BASE_SCALE = 8f;
    private const float MAX_SCALE = 13f;
    private const float MIN_SCALE = 2f;


    private const float UPSCALE_TIME = 0.2f;
    private const float DOWNSCALE_TIME = 0.35f;

    private tk2dAnimatedSprite sprite;
	private CapsuleCollider collider;
    private Effect effect;

    private float diffScale;
    private float time;
    private float startScale;
    private float timer;

	// Use this for initialization
	void Start () {
        sprite = GetComponent<tk2dAnimatedSprite>();
        collider = GetComponent<CapsuleCollider>();

        ShowEffect(Effect.NONE);	
	}
	
	// Update is called once per frame
	void Update () {
	    if(effect != Effect.NONE)
        {
            float deltaTime = Time.deltaTime;

            timer -= deltaTime;
            // When the timer runs out, the next stage starts at once and that frame does no
            // rescale, so the last drawn scale can stop a little short of the stage's end value.
            if(timer < 0)
            {
                Effect nextEffect = NextEffect(effect);
                ShowEffect(nextEffect);

                // Only reached when DOWNSCALE ends, because a NONE stage never runs the timer.
                if (nextEffect == Effect.NONE)
                    DestroyObject(gameObject);
            }
            else
            {
                UpdateScale();
            }
        }
	}

    private void UpdateScale()
    {
        float timePassed = time - timer;
        // Linear interpolation across the stage. For UPSCALE with timer 0.1 of 0.2, timePassed is
        // 0.1, so scale = 8 + 0.5 * 5 = 10.5. DOWNSCALE runs the same way from 13 down to 2.
        float scale = startScale + timePassed/time*diffScale;
        transform.localScale = new Vector3(scale, scale, transform.localScale.z);
    }

	public void ShowEffect(Effect effect)
    {
        this.effect = effect;
        switch(effect)
        {
            case Effect.UPSCALE:
                // The collider is switched off as soon as either stage begins, so the object stops
                // colliding while it animates away.
                collider.enabled = false;
                time = UPSCALE_TIME;
                startScale = BASE_SCALE;
                diffScale = MAX_SCALE - BASE_SCALE;
                timer = time;

                break;
            case Effect.DOWNSCALE:
                collider.enabled = false;
                time = DOWNSCALE_TIME;
                startScale = MAX_SCALE;
                diffScale = MIN_SCALE - MAX_SCALE;
                timer = time;
                break;
        }

    }

    /// <summary>
    /// NONE, and any value not listed, maps to NONE, which ends the chain.
    /// </summary>
    private Effect NextEffect(Effect effect)
    {
        switch (effect)
        {
            case Effect.UPSCALE:
                return Effect.DOWNSCALE;
            case Effect.DOWNSCALE:
                return Effect.NONE;
        }

        return Effect.NONE;
    }
}
