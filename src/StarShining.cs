/*
 * Plays the attached tk2d animated sprite each time a countdown of ShineInterval (4 seconds) runs
 * out, starting from Awake and restarting after each play.
 */
using UnityEngine;

public class StarShining : MonoBehaviour
{
    
    public const float ShineInterval = 4.0f;
    
    private float timeToShine;
    
    public StarShining()
    {
    }

    public void Awake()
    {
        timeToShine = ShineInterval;
    }
    
    public void Update()
    {
        if (timeToShine > 0.0f)
        {
            timeToShine -= Time.deltaTime;
            // Fires only once the time drops below zero; Shine then resets the countdown to 4
            // seconds.
            if (timeToShine < 0.0f)
            {
                Shine();
            }
        }
    }
    
    private void Shine()
    {
        tk2dAnimatedSprite sprite = GetComponent<tk2dAnimatedSprite>();
        sprite.Play();

        timeToShine = ShineInterval;
    }
}
