/*
 * Skins and fades the avatar model. Setting Type loads body and wing textures for that type from
 * Resources onto the materials of three child meshes. SetVisible and SetInvisible start a fade:
 * they compute per-material alpha speeds, store an optional listener and enable the component.
 * Update then steps each alpha every frame until all three reach the target, disables itself and
 * calls the listener once. ResetVisiblility cancels any fade and makes all three opaque at once.
 */
using System;
using System.Linq;
using UnityEngine;

public class AvatarTypeBehaviour : MonoBehaviour
{
	private const string TexturePath = "Textures/Avatar/";
	
	private const string BodyTextureName = "korpus_";
	private const string WingsTextureName = "szkrzydla_";
	private const string BurntBodyTextureName = "prad_";
	private const string BurntWingsTextureName = "prad_";
	
	private const string BodyElementName = "Armature/Plane.001";
	private const string LeftWingsElementName = "Armature/Plane.002";
	private const string RightWingsElementName = "Armature/Plane";
	
	
	private const float BlinkTime = 0.1f;
	private const float FullBlinkingTime = 2f;
	
	private AvatarType type;
	
	private float timeToNextBlink;
	private float timeToEndBlinking;
	
	private bool isCurrentFrameBurnt;
	private GameObject bodyElement;
	private GameObject leftWingElement;
	private GameObject rightWingElement;
	private Material bodyMaterial;
	private Material leftWingsMaterial;
	private Material rightWingsMaterial;
	private Renderer leftWingRenderer;
	private Renderer rightWingRenderer;
	
	/// <summary>
	/// Update acts only on SetInvisible and SetVisible; with any other value a frame changes
	/// nothing.
	/// </summary>
	private enum SpecialAction
	{
		None, Blink, SetVisible, SetInvisible
	}
	
	private SpecialAction action;
	/// <summary>
	/// Each SetVisible or SetInvisible call replaces it, so starting a new fade before the previous
	/// one ends means the earlier listener is never called.
	/// </summary>
	private ActionDelegate listener;
	
	/// <summary>
	/// Alpha change per second for each material, fixed when a fade starts, so all three reach
	/// their target in the same requested time.
	/// </summary>
	private float changeAlphaBodySpeed;
	private float changeAlphaLeftWingSpeed;
	private float changeAlphaRightWingSpeed;
	
	private StatisticsController stats;
	
	/// <summary>
	/// Setting Type reloads all three textures, so the materials must already be cached, as Awake
	/// does before its first assignment.
	/// </summary>
	public AvatarType Type
	{
		get
		{
			return type;
		}
		set
		{
			
			type = value;
			SetNormalTexture();
		}
	}
	
	/// <summary>
	/// Caches the three child meshes, their renderers and materials, then takes the starting type
	/// from the StatisticsController in the scene; without that controller, reading stats.Avatar
	/// throws.
	/// </summary>
	public void Awake()
	{
		stats = FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
		bodyElement = transform.FindChild(BodyElementName).gameObject;
		leftWingElement = transform.FindChild(LeftWingsElementName).gameObject;
		rightWingElement = transform.FindChild(RightWingsElementName).gameObject;
		
		leftWingRenderer = leftWingElement.renderer;
		rightWingRenderer = rightWingElement.renderer;
		
		bodyMaterial = bodyElement.renderer.material;
		leftWingsMaterial = leftWingRenderer.material;
		rightWingsMaterial = rightWingRenderer.material;
		Type = stats.Avatar;
		
		listener = null;
	}
	
	/// <summary>
	/// Repeats Awake's lookups and texture load, then disables the component so that Update runs
	/// only while a fade is active.
	/// </summary>
	public void Start()
	{
		bodyElement = transform.FindChild(BodyElementName).gameObject;
		leftWingElement = transform.FindChild(LeftWingsElementName).gameObject;
		rightWingElement = transform.FindChild(RightWingsElementName).gameObject;
		
		leftWingRenderer = leftWingElement.renderer;
		rightWingRenderer = rightWingElement.renderer;
		
		bodyMaterial = bodyElement.renderer.material;
		leftWingsMaterial = leftWingRenderer.material;
		rightWingsMaterial = rightWingRenderer.material;
		Type = stats.Avatar;
		this.enabled = false;
		
		listener = null;
	}
	
	/// <summary>
	/// ChangeMaterialAlpha clamps to [0, 1], so the exact equality tests below are met once the
	/// clamp takes hold: alpha 0.05 with a step of -0.1 lands on exactly 0.
	/// </summary>
	public void Update()
	{
		float dt = Time.deltaTime;
		switch(action)
		{
		case SpecialAction.SetInvisible:
		{
			ChangeMaterialAlpha(bodyMaterial, -changeAlphaBodySpeed * dt);
			ChangeMaterialAlpha(leftWingsMaterial, -changeAlphaLeftWingSpeed * dt);
			ChangeMaterialAlpha(rightWingsMaterial, -changeAlphaRightWingSpeed * dt);
			if(bodyMaterial.color.a == 0 && 
				leftWingsMaterial.color.a == 0 && 
				rightWingsMaterial.color.a == 0)
			{
				// The fade is cleared and the component disabled before the listener runs, so a
				// listener that starts a new fade is not undone by these lines.
				action = SpecialAction.None;
				this.enabled = false;
				if(listener != null)
				{
					listener();
				}
			}
			
		}break;
		case SpecialAction.SetVisible:
		{

			ChangeMaterialAlpha(bodyMaterial, changeAlphaBodySpeed * dt);
			ChangeMaterialAlpha(leftWingsMaterial, changeAlphaLeftWingSpeed * dt);
			ChangeMaterialAlpha(rightWingsMaterial, changeAlphaRightWingSpeed * dt);
			// Renderers are switched on in every fade-in frame, so meshes whose renderers were
			// disabled become visible as they fade in.
			bodyElement.renderer.enabled = true;
			leftWingElement.renderer.enabled = true;
			rightWingElement.renderer.enabled = true;
			if(bodyMaterial.color.a == 1 && 
				leftWingsMaterial.color.a == 1 && 
				rightWingsMaterial.color.a == 1)
			{
				action = SpecialAction.None;
				this.enabled = false;
				if(listener != null)
				{
					listener();
				}
			}
		}break;
		}
	}
		
	public void SetInvisible(ActionDelegate listener, float time)
	{
		action = SpecialAction.SetInvisible;
		// Speed is chosen so the current alpha reaches 0 in the given time, e.g. alpha 0.6 over 2
		// s gives 0.3 per second; a time of 0 yields infinity and the fade ends in one frame (the
		// smallest time keeps an alpha already at 0 from giving 0/0).
		time = Mathf.Max(time, float.Epsilon);
		changeAlphaBodySpeed = bodyMaterial.color.a / time;
		changeAlphaLeftWingSpeed = leftWingsMaterial.color.a / time;
		changeAlphaRightWingSpeed = rightWingsMaterial.color.a / time;
		this.enabled = true;
		this.listener = listener;
	}
	
	public void SetInvisible(float time)
	{
		SetInvisible(null, time);
	}
	
	public void SetVisible(ActionDelegate listener, float time)
	{
		action = SpecialAction.SetVisible;
		// Speed covers only the remaining gap to full opacity, e.g. alpha 0.4 over 2 s gives 0.3
		// per second; a time of 0 ends the fade in one frame, as in SetInvisible.
		time = Mathf.Max(time, float.Epsilon);
		changeAlphaBodySpeed = (1f - bodyMaterial.color.a) / time;
		changeAlphaLeftWingSpeed = (1f - leftWingsMaterial.color.a) / time;
		changeAlphaRightWingSpeed = (1f - rightWingsMaterial.color.a) / time;
		this.enabled = true;
		this.listener = listener;
	}
	
	public void SetVisible(float time)
	{
		SetVisible(null, time);
	}
	
	public void ResetVisiblility()
	{
		action = SpecialAction.None;
		SetMaterialAlpha(bodyMaterial, 1.0f);
		SetMaterialAlpha(leftWingsMaterial, 1.0f);
		SetMaterialAlpha(rightWingsMaterial, 1.0f);
		this.enabled = false;
	}
	
	/// <summary>
	/// Builds a two-digit, one-based suffix from the enum value: 0 gives "01", 8 gives "09", 9
	/// gives "10". If no asset matches, Resources.Load returns null and the material is left
	/// without a texture.
	/// </summary>
	private Texture2D LoadBodyTexture(AvatarType type)
	{
		int indexOfType = (int)type;
		
		string typeIndex = (indexOfType < 9 ? '0' + Convert.ToString(indexOfType + 1) : Convert.ToString(indexOfType + 1));
		string path = TexturePath + BodyTextureName + typeIndex;
		return Resources.Load(path) as Texture2D;
	}
	
	private Texture2D LoadWingTexture(AvatarType type)
	{
		int indexOfType = (int)type;
		
		string typeIndex = (indexOfType < 9 ? '0' + Convert.ToString(indexOfType + 1) : Convert.ToString(indexOfType + 1));
		string path = TexturePath + WingsTextureName + typeIndex;
		return Resources.Load(path) as Texture2D;
	}
	
	/// <summary>
	/// Uses the same suffix scheme; both burnt loaders share one prefix, so the burnt body and the
	/// burnt wings load the same asset.
	/// </summary>
	private Texture2D LoadBurntBodyTexture(AvatarType type)
	{
		int indexOfType = (int)type;
		
		string typeIndex = (indexOfType < 9 ? '0' + Convert.ToString(indexOfType + 1) : Convert.ToString(indexOfType + 1));
		string path = TexturePath + BurntBodyTextureName + typeIndex;
		return Resources.Load(path) as Texture2D;
	}
	
	private Texture2D LoadBurntWingTexture(AvatarType type)
	{
		int indexOfType = (int)type;
		
		string typeIndex = (indexOfType < 9 ? '0' + Convert.ToString(indexOfType + 1) : Convert.ToString(indexOfType + 1));
		string path = TexturePath + BurntWingsTextureName + typeIndex;
		return Resources.Load(path) as Texture2D;
	}
	
	private void SetNormalTexture()
	{
		bodyMaterial.mainTexture = LoadBodyTexture(type);
		leftWingsMaterial.mainTexture = LoadWingTexture(type);
		rightWingsMaterial.mainTexture = LoadWingTexture(type);
	}
	
	private void SetBurntTexture()
	{
		bodyMaterial.mainTexture = LoadBurntBodyTexture(type);
		leftWingsMaterial.mainTexture = LoadBurntWingTexture(type);
		rightWingsMaterial.mainTexture = LoadBurntWingTexture(type);
	}

	/// <summary>
	/// Adds the delta to alpha and clamps the result to [0, 1], keeping RGB: 0.9 + 0.3 gives 1.
	/// </summary>
	private void ChangeMaterialAlpha(Material m, float a)
	{	
		float newAlpha = Mathf.Max(0, Mathf.Min(1, m.color.a + a));
		m.color = new Color(m.color.r, m.color.g, m.color.b, newAlpha);
	}
	
	/// <summary>
	/// Sets alpha outright, clamped to the same range.
	/// </summary>
	private void SetMaterialAlpha(Material m, float a)
	{
		float newAlpha = Mathf.Max(0, Mathf.Min(1, a));
		m.color = new Color(m.color.r, m.color.g, m.color.b, newAlpha);
	}
}
