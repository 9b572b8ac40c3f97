using UnityEngine;

/// <summary>
/// One end of a pair of portals: the avatar that flies into it comes out of AssignedPortal. The
/// portal it comes out of is blocked, so that arriving there does not send it on again, and is
/// the active portal (ObjectManager.ActivePortal) that turning back re-enters; both end once the
/// avatar has flown off it.
/// </summary>
public class PortalBehaviour : MonoBehaviour
{
	/// <summary>
	/// Farther than this from the centre the avatar has left the portal; nearer, a trip through it
	/// begins (AvatarGameplayBehaviour.ListenPortal).
	/// </summary>
	private const float LEAVE_DISTANCE = 2f;

	private ObjectManager objectManager;
	private Transform avatar;

	public PortalBehaviour AssignedPortal { get; set; }

	public bool IsBlocked { get; private set; }

	void Start()
	{
		objectManager = FindObjectOfType(typeof(ObjectManager)) as ObjectManager;
		avatar = (FindObjectOfType(typeof(AvatarGameplayBehaviour)) as AvatarGameplayBehaviour).transform;
	}

	void Update()
	{
		if (IsBlocked && (avatar.position - transform.position).magnitude > LEAVE_DISTANCE)
		{
			IsBlocked = false;
			if (objectManager.ActivePortal == this)
			{
				objectManager.ActivePortal = null;
			}
		}
	}

	/// <summary>
	/// The avatar comes out here.
	/// </summary>
	public void Block()
	{
		IsBlocked = true;
		objectManager.ActivePortal = this;
	}
}
