/*
 * Counts the non-gate colliders that overlap this trigger, using enter and exit events.
 * AllowCommit holds only when that count is zero and no gate collision is flagged. isCollideToGate
 * always returns false, so that flag stays false.
 */
using UnityEngine;

public class TempLightBehaviour : MonoBehaviour
{
	private int count;
	private bool collideToGate;
	
	public bool AllowCommit
	{
		get { return (count == 0 && !collideToGate); }
	}	
	
	
	// Use this for initialization
	public void Start()
	{
		count = 0;
		collideToGate = false;
	}
	
	// Update is called once per frame
	public void Update()
	{
		collideToGate = isCollideToGate();
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (IsGameObject(other))
		{
			count++;
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (IsGameObject(other))
		{
			count--;
		}
	}
		
	private bool IsGameObject(Collider collider)
	{
		// Colliders whose object has a GateBehaviour are skipped; every other collider changes the
		// count.
		if (collider.gameObject.GetComponent<GateBehaviour>() != null)
		{
			return false;
		}
		return true;
	}

	private bool isCollideToGate()
	{
		return false;
	}
}
