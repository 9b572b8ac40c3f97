/*
 * Moves a sprite in local space at 5 units per second inside a circle of radius 0.5 around the
 * local origin. When the next step would leave the circle, it stays put that frame and turns back
 * toward the centre, rotated by a random angle of up to 45 degrees either way.
 */
using UnityEngine;

public class FlyBehaviour : MonoBehaviour {
    private const float SPEED = 5;
    private const float RADIUS = 0.5f;
    private const int ANGLE = 45;

    private tk2dAnimatedSprite anim;
    private float sqrR;
    private Vector3 center;
    private Vector3 direction;
    private Vector3 position;

	private void Awake () {
        anim = transform.GetComponent<tk2dAnimatedSprite>();
        center = new Vector3 (0, 0, 0);
        sqrR = RADIUS * RADIUS;
    }
	private void Update () {
	    float time = Time.deltaTime;
	    float realSpeed = SPEED*time;
	    Vector3 nextPos = position + direction*realSpeed;
        if (IsWithinRange(nextPos, center)) {
            position = nextPos;
        } else {
            direction = ChangeDirection(position, ANGLE);
        }
        transform.localPosition = position;
	}

    public void StartAnimation() {
        position = center;
        // This starting vector is not normalized, so the first leg runs at about 0.71 × SPEED;
        // later directions are unit length.
        direction = new Vector3 (RADIUS, RADIUS, 0);
		gameObject.active = true;
        anim.Play(0);
        transform.localPosition = position;
    }

    public void EndAnimation()
	{
		gameObject.active = false;
        anim.Stop();
    }

    private Vector3 ChangeDirection(Vector3 position, int angle)
	{
        Vector3 newDirection = center-position;
        // Integer Random.Range excludes its upper bound, so the turn is -45 to 44 degrees.
        int randAngle = Random.Range(-angle, angle);
        newDirection = Quaternion.AngleAxis (randAngle, Vector3.forward) * newDirection;
        return newDirection.normalized;
    }

    private bool IsWithinRange(Vector3 position, Vector3 center) {
        return (position - center).sqrMagnitude < sqrR;
    }
}
