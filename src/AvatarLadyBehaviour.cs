/*
 * Runs a menu character. CreateAvatarLady instantiates and places the prefab. Start subscribes
 * OnPress to the InputManager, hides the outer eye mesh, starts the looping Normal clip, shifts
 * two eye meshes and turns off Update. Assigning State is what changes the clip: Happy and Angry
 * play once, and an animation event at their end sets State back to Normal. A press that ends on
 * her collider while she is Normal, outside menus whose name starts with "Shop", makes her Angry.
 */
using System;

using UnityEngine;

/// <summary>
/// Menu character that plays idle, happy and angry animations and pulls the avatar toward her when
/// it comes within 4 units.
/// </summary>
public class AvatarLadyBehaviour : MonoBehaviour, IInfluential
{
	public enum AvatarLadyState
	{
		Normal, Angry, Happy
	}
	
	/// <summary>
	/// Child paths looked up with FindChild in Start and RepairModel; if a path no longer matches
	/// the prefab, FindChild returns null and the access that follows throws.
	/// </summary>
	private const string PupilElementName = "Armature/Plane.003";
	private const string EyesElementName = "Armature/Plane.002";
	private const string ExternalEyesElementName = "Armature/Plane.005";
	
	private const string NormalAnimationName = "unoszenie";
	private const string HappyAnimationName = "radosc";
	private const string AngryAnimationName = "fuu";
	
	private AvatarLadyState state;
	
	/// <summary>
	/// Any assignment, even of the current value, restarts the clip through SetAnimation, which
	/// needs externalEyes to be set already.
	/// </summary>
	public AvatarLadyState State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
			SetAnimation();
		}
	}
	
	private InputManager inpuManager;
	
	
	/// <summary>
	/// With these values an avatar 3 units away is pulled with magnitude 10, and one 4 or more
	/// units away is not pulled at all.
	/// </summary>
	private const float DistanceToAffectAvatar = 4.0f;
	private const float AvatarAffectPower = 10.0f;
	
	public const string DefaultAvatarLadyName = "AvatarLady";
	public const float DefaultAvatarLadySize = 1;
	private const float DefaultSizeInUnits = 2;
	private const string PrefabName = "Prefabs/AvatarLady";
	
	/// <summary>
	/// Loads the prefab from Resources on each call and scales it uniformly by size. It rotates it
	/// about the up axis and then shifts it by (1, -1, 0) from the given position.
	/// </summary>
	public static GameObject CreateAvatarLady(string name, Vector3 position, float size)
	{
		GameObject avatarLady = Instantiate(Resources.Load(PrefabName)) as GameObject;
		avatarLady.name = name;
		avatarLady.transform.position = position;
		avatarLady.transform.Rotate(Vector3.up, Mathf.PI);
		avatarLady.transform.localScale = new Vector3(size, size, size);
		avatarLady.transform.position += new Vector3(1, -1, 0);
		return avatarLady;
	}	
	
	public static GameObject CreateAvatarLady(Vector3 position)
	{
		return CreateAvatarLady(DefaultAvatarLadyName, position, DefaultAvatarLadySize);
	}
	
	private GameObject externalEyes;
	
	public void Start()
	{
		inpuManager = FindObjectOfType(typeof(InputManager)) as InputManager;
		RegisterInput();
		
		// Must run before State is first set, because SetAnimation switches this renderer.
		externalEyes = transform.FindChild(ExternalEyesElementName).gameObject;
		externalEyes.renderer.enabled = false;
		
		State = AvatarLadyState.Normal;
		
		RepairModel();
		
		// Only stops Update; the InputManager delegate still calls OnPress.
		this.enabled = false;
	}
	
	
	
	
	/*
	 * IInfluential interface implementation
	 */
	
	public void RegisterInput()
	{
		inpuManager.delegateOnPressEnded += this.OnPress;
	}
	
	public void UnregisterInput()
	{
		inpuManager.delegateOnPressEnded -= this.OnPress;
	}
	
	public Vector3 getAcceleration(Vector3 pos)
	{
		Vector3 diff = transform.position - pos;
		float dist = diff.magnitude;
		// Returns a fixed-strength pull from pos toward the lady inside the radius, and none beyond
		// it (with AffectAndIgnoreRest it alone brings the avatar to her).
		if(dist < DistanceToAffectAvatar)
		{
			return AvatarAffectPower * diff.normalized;
		}
		return Vector3.zero;
	}
	
	
	
	private void SetAnimation()
	{
		
		switch(state)
		{
		case AvatarLadyState.Normal:
		{
			externalEyes.renderer.enabled = false;
			
			animation.Play(NormalAnimationName);
			animation.wrapMode = WrapMode.Loop;
		}break;
		
		case AvatarLadyState.Happy:
		{
			externalEyes.renderer.enabled = true;
			
			// The event fires at the clip's end and calls OnHappyAnimationFinished by name, which
			// returns her to the looping Normal clip.
			AnimationState aninState = animation[HappyAnimationName];
			AnimationEvent animationEvent = new AnimationEvent();
			animationEvent.time = aninState.clip.length;
			animationEvent.functionName = "OnHappyAnimationFinished";
			aninState.clip.AddEvent(animationEvent);
			animation.Play(HappyAnimationName);
			animation.wrapMode = WrapMode.Once;
		}break;
		
		case AvatarLadyState.Angry:
		{
			externalEyes.renderer.enabled = true;
			
			AnimationState aninState = animation[AngryAnimationName];
			AnimationEvent animationEvent = new AnimationEvent();
			animationEvent.time = aninState.clip.length;
			animationEvent.functionName = "OnAngryAnimationFinished";
			aninState.clip.AddEvent(animationEvent);
			animation.Play(AngryAnimationName);
			animation.wrapMode = WrapMode.Once;
		}break;
		}
		
	}
	
	/// <summary>
	/// Adds to the current local positions, lowering the pupil mesh by 0.25 and the eye mesh by
	/// 0.05, so a second call would lower them again; Start is its only caller.
	/// </summary>
	private void RepairModel()
	{
		transform.FindChild(PupilElementName).localPosition += new Vector3(0f, -0.25f, 0f);
		transform.FindChild(EyesElementName).localPosition += new Vector3(0f, -0.05f, 0f);
	}
	
	
	
	
	/// <summary>
	/// Presses are ignored unless she is Normal, so a running Happy or Angry clip is not restarted.
	/// Each press becomes a ray from Camera.main through its screen point, tested against her own
	/// collider up to the far plane. The first hit outside a "Shop" menu makes her Angry, plays a
	/// sound and ends the loop.
	/// </summary>
	private void OnPress(Press[] p)
	{
		if(state != AvatarLadyState.Normal)
		{
			return;
		}
		
		Camera cam = Camera.main;
		
		float far = cam.far;
		
		foreach(Press press in p)
		{
			Vector3 screenPosition = new Vector3(press.position.x, press.position.y, 0);
			Ray ray = cam.ScreenPointToRay(screenPosition);
			RaycastHit info;
			if(this.collider.Raycast(ray, out info, far))
			{
				String main = MainMenuManager.Instance.ActiveMainMenu;
				if(!main.StartsWith("Shop"))
				{
					State = AvatarLadyState.Angry;
				
					SoundManager.Instance.PlaySound("Uhm", 2f);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Reached by name from the event added in SetAnimation; setting State to Normal there already
	/// hides the outer eyes.
	/// </summary>
	private void OnAngryAnimationFinished(AnimationEvent e)
	{
		State = AvatarLadyState.Normal;
		externalEyes.renderer.enabled = false;
	}
	
	private void OnHappyAnimationFinished(AnimationEvent e)
	{
		State = AvatarLadyState.Normal;
		externalEyes.renderer.enabled = false;
	}
	
}
