/*
 * Scrolls a background mesh's texture coordinates by a small fraction of the avatar's movement
 * each frame, and picks the plane material for the current world theme. Start loads six materials
 * from Resources, applies the current theme, and darkens vertices by their distance from the
 * texture's vertical middle. Update then shifts every UV by the avatar's movement since the
 * previous frame, scaled by 0.01, with oldPos carrying the last position between frames.
 */
using UnityEngine;

public class ParallaxBehaviour : MonoBehaviour
{
	private const int VMAX = 5;
	private const float FACTOR = 0.001f;
	private const float DEFAULT_SCALE = 1.0f;
	private const float DEFAULT_SIZE = 2.0f;

	AvatarGameplayBehaviour avatar;
	AvatarCameraBehaviour avatarCamera;
	BackgroundCameraBehaviour bgCamera;
	MeshRenderer rend;

	Mesh mesh;
	Material[] materials;

	const int MATERIALS = 6;
	const string MATERIAL1_NAME = "Materials/Plane/plane1";
	const string MATERIAL2_NAME = "Materials/Plane/plane2";
	const string MATERIAL3_NAME = "Materials/Plane/plane3";
	const string MATERIAL4_NAME = "Materials/Plane/plane4";
	const string MATERIAL5_NAME = "Materials/Plane/plane5";
	const string MATERIAL6_NAME = "Materials/Plane/plane6";

	#region Start
	void Start ()
	{
		avatar = GameObject.Find("Avatar").GetComponent<AvatarGameplayBehaviour>();
		avatarCamera = GameObject.Find("Avatar").GetComponent<AvatarCameraBehaviour>();
		bgCamera = GameObject.Find("BackgroundCamera").GetComponent<BackgroundCameraBehaviour>();

		MeshFilter meshFilter = GetComponent<MeshFilter>();
		// MeshFilter.mesh gives this object its own mesh instance, so the UV and color edits below
		// don't reach other objects sharing the asset.
		mesh = meshFilter.mesh;

		rend = GetComponent<MeshRenderer>();
		materials = new Material[MATERIALS];
		LoadMaterials(materials);

		// SwitchTheme reads rend and materials, so it has to follow their setup above.
		SwitchTheme(WorldManager.Instance.CurrTheme);

		float width = avatarCamera.VisibleWidth;
		float height = avatarCamera.VisibleHeight;

		SetVertexColor();
	}
	#endregion

	void Update()
	{
		Vector3 avatarPosition = avatar.transform.position;

		// If the avatar moves from x = 3 to x = 3.5, velocity is 0.5, and the 0.01 scale adds
		// 0.005 to every U coordinate.
		Vector3 velocity = avatarPosition - oldPos;
		velocity *= 0.01f;

		oldPos = avatarPosition;

		UpdateMesh(velocity.x, velocity.y);
	}


	#region Materials
	void LoadMaterials(Material[] materials)
	{
		materials[0] = Resources.Load(MATERIAL1_NAME, typeof(Material)) as Material;
		materials[1] = Resources.Load(MATERIAL2_NAME, typeof(Material)) as Material;
		materials[2] = Resources.Load(MATERIAL3_NAME, typeof(Material)) as Material;
		materials[3] = Resources.Load(MATERIAL4_NAME, typeof(Material)) as Material;
		materials[4] = Resources.Load(MATERIAL5_NAME, typeof(Material)) as Material;
		materials[5] = Resources.Load(MATERIAL6_NAME, typeof(Material)) as Material;
	}

	public void SwitchTheme(WorldTheme theme)
	{
		// Theme 1 selects materials[0], and only themes 1 to 6 fit the array.
		int index = (int)theme-1;

		// The tiling is read before the swap and copied onto the new material, so the texture
		// keeps the same repeat across themes.
		Vector2 scale = rend.sharedMaterial.GetTextureScale("_MainTex");

		rend.sharedMaterial = materials[index];
		rend.sharedMaterial.SetTextureScale("_MainTex", scale);
	}
	#endregion

	#region Object
	void Scale(float width, float height)
    {
        // Object scale is rounded up to whole units, while texture tiling uses the unrounded size
        // over 2. A width of 7.3 gives an x scale of 8 and tiling of 3.65, and the height goes
        // into the z component.
        float scaleX = width / DEFAULT_SCALE;
        float scaleY = height / DEFAULT_SCALE;
		scaleX = Mathf.Ceil(scaleX);
		scaleY = Mathf.Ceil(scaleY);
		transform.localScale = new Vector3(scaleX, DEFAULT_SCALE, scaleY);
    
		float textSclX = width / DEFAULT_SIZE;
		float textSclY = height / DEFAULT_SIZE;
		rend.sharedMaterial.SetTextureScale("_MainTex", new Vector2(textSclX, textSclY));
    }

    void SetPosition(Vector3 pos)
	{
		transform.position = new Vector3(pos.x, pos.y, 0.0f);
	}
	#endregion

	#region Mesh
	void UpdateMesh(float dx, float dy)
	{
		// mesh.uv returns a copy, so the shifted values only take effect when the whole array is
		// assigned back below.
		Vector2[] uvMap = mesh.uv;
		Vector2[] newUvMap = new Vector2[uvMap.Length];

		for(int i = 0; i < uvMap.Length; i++)
		{
			Vector2 uv = uvMap[i];
			float x = uv.x + dx;
			float y = uv.y + dy;
			newUvMap[i] = new Vector2(x, y);
		}

		mesh.uv = newUvMap;
	}

	void SetVertexColor()
	{
		Color colorTop = new Color(0.2f, 0.2f, 0.2f);
		Color colorBottom = Color.white;

		Vector2[] uv = mesh.uv;
		float center = 0.5f;

		Color[] colors = new Color[uv.Length];
		for(int i = 0; i < uv.Length; i++)
		{
			Vector2 coord = uv[i];
			// Vertices at v = 0.5 stay white and those at v = 0 or 1 reach 0.2 gray. For example,
			// v = 0.25 gives a factor of 0.5 and a gray of 0.6, and Color.Lerp clamps larger
			// factors. This runs once in Start, on the unshifted UVs.
			float distance = Mathf.Abs(coord.y - center);
			colors[i] = Color.Lerp(colorBottom, colorTop, distance * 2);
		}

		mesh.colors = colors;
	}
	#endregion

	/// <summary>
	/// This holds the avatar position from the previous Update. It starts as the zero vector, so
	/// the first shift is 0.01 times the avatar's whole position.
	/// </summary>
	Vector3 oldPos;
}
