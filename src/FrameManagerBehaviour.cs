/*
 * Shows side or top-and-bottom bars around the play area through a separate frame camera matched
 * to the main camera. Start finds the four frame objects and hides them. MakeFrame then reads the
 * avatar camera's border sizes, shows and places either the left and right pair or the up and down
 * pair, and records which pair in frameVisible and horizontalFrame. SetGraphics relies on those
 * flags, so it has to come after MakeFrame; it colors the shown pair for the current world theme.
 */
using UnityEngine;

public class FrameManagerBehaviour : MonoBehaviour
{
	private const string FRAME_BG_NAME = "PlaneBg";
	private const string FRAME_FG_NAME = "PlaneFg";

	/// <summary>
	/// This is each frame's world size. The left and right pair uses it as 20 wide by 40 tall, and
	/// the up and down pair swaps it to 40 wide by 20 tall.
	/// </summary>
	private const float FRAME_WIDTH = 20.0f;
	private const float FRAME_HEIGHT = 40.0f;
	private const float COLOR_MAX = 255.0f;

	/// <summary>
	/// There are six colors, one per world theme, indexed by theme value minus one. Each entry
	/// pairs with the same index in COLORS_BG, whose components are never lower than these.
	/// </summary>
	private static Color[] COLORS_FG = new Color[]
	{
		new Color(24.0f/255.0f, 88.0f/255.0f, 0.0f/255.0f),
		new Color(217.0f/255.0f, 111.0f/255.0f, 17.0f/255.0f),
		new Color(2.0f/255.0f, 82.0f/255.0f, 89.0f/255.0f),
		new Color(16.0f/255.0f, 90.0f/255.0f, 132.0f/255.0f),
		new Color(179.0f/255.0f, 62.0f/255.0f, 78.0f/255.0f),
		new Color(92.0f/255.0f, 35.0f/255.0f, 0.0f/255.0f)
	};

	private static Color[] COLORS_BG = new Color[]
	{
		new Color(51.0f/255.0f, 119.0f/255.0f, 0.0f/255.0f),
		new Color(238.0f/255.0f, 166.0f/255.0f, 43.0f/255.0f),
		new Color(29.0f/255.0f, 130.0f/255.0f, 139.0f/255.0f),
		new Color(57.0f/255.0f, 136.0f/255.0f, 170.0f/255.0f),
		new Color(203.0f/255.0f, 95.0f/255.0f, 110.0f/255.0f),
		new Color(128.0f/255.0f, 49.0f/255.0f, 0.0f/255.0f)
	};

	private Camera usedCamera;

	private AvatarCameraBehaviour avatarCamera;

	private GameObject objFrameLeft;
	private GameObject objFrameRight;
	private GameObject objFrameUp;
	private GameObject objFrameDown;

	/// <summary>
	/// These are copied from the avatar camera in MakeFrame and read by the Place methods, so any
	/// placement before MakeFrame would use zeros.
	/// </summary>
	private float visibleWidth;
	private float visibleHeight;

	/// <summary>
	/// True selects the up and down pair and false the left and right pair; it only matters while
	/// frameVisible is true.
	/// </summary>
	private bool horizontalFrame;
	private bool frameVisible;

	#region Start
	void Start()
	{
		usedCamera = GameObject.Find("FrameCamera").GetComponent<Camera>();

		avatarCamera = FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour;

		objFrameLeft = GameObject.Find("FrameLeft");
		objFrameRight = GameObject.Find("FrameRight");
		objFrameUp = GameObject.Find("FrameUp");
		objFrameDown = GameObject.Find("FrameDown");

		frameVisible = false;
		EnableFrame(objFrameLeft, false);
		EnableFrame(objFrameRight, false);
		EnableFrame(objFrameUp, false);
		EnableFrame(objFrameDown, false);
	}
	#endregion

	#region Update
	void Update()
	{
	}
	#endregion

	public void MakeFrame()
	{
		Debug.Log("MakeFrame");

		// Copying the main camera's orthographic size and aspect makes the frame camera cover the
		// same world area, so the bars line up with the gameplay view.
		usedCamera.orthographicSize = Camera.main.orthographicSize;
		usedCamera.aspect = Camera.main.aspect;

		visibleWidth = avatarCamera.VisibleWidth;
		visibleHeight = avatarCamera.VisibleHeight;
		
		frameVisible = false;
		// Side borders are checked first, so if both a left border and an up border are positive,
		// only the left and right frames are shown. When neither is positive, no frame is enabled
		// and frameVisible stays false.
		if(avatarCamera.BorderLeftWorld > 0.0f)
		{
			frameVisible = true;
			horizontalFrame = false;
			
			float leftBorder = avatarCamera.BorderLeftWorld;
			float rightBorder = avatarCamera.BorderRightWorld;
			
			EnableFrame(objFrameLeft, true);
			EnableFrame(objFrameRight, true);
			
			PlaceLeftFrame(leftBorder, visibleHeight, FRAME_WIDTH, FRAME_HEIGHT);
			PlaceRightFrame(rightBorder, visibleHeight, FRAME_WIDTH, FRAME_HEIGHT);
		}
		else if(avatarCamera.BorderUpWorld > 0.0f)
		{
			frameVisible = true;
			horizontalFrame = true;
			
			float topBorder = avatarCamera.BorderUpWorld;
			float botBorder = avatarCamera.BorderDownWorld;
			
			EnableFrame(objFrameUp, true);
			EnableFrame(objFrameDown, true);
			
			PlaceUpFrame(visibleWidth, topBorder, FRAME_HEIGHT, FRAME_WIDTH);
			PlaceDownFrame(visibleWidth, botBorder, FRAME_HEIGHT, FRAME_WIDTH);
		}
	}

	void PlaceLeftFrame(float borderWidth, float borderHeight, float frameWidth, float frameHeight)
	{
		// With the camera at x 0, visible width 10, border 1 and frame width 20, x = 0 - 5 + 1 -
		// 20 = -24, which is 20 left of the border's inner edge at -4. With visible height 10 and
		// frame height 40, y = 5 + 15 = 20, half the frame's extra height above the view's top
		// edge.
		float x = usedCamera.transform.position.x - visibleWidth/2 + borderWidth - frameWidth;
		float y = usedCamera.transform.position.y + visibleHeight/2 + (frameHeight - borderHeight)/2;
		objFrameLeft.transform.position = new Vector3(x, y, 0.0f);
	}

	void PlaceRightFrame(float borderWidth, float borderHeight, float frameWidth, float frameHeight)
	{
		// x lands on the right border's inner edge: with the camera at 0, width 10 and border 1,
		// this gives 5 - 1 = 4. y is worked out the same way as for the left frame.
		float x = usedCamera.transform.position.x + visibleWidth/2 - borderWidth;
		float y = usedCamera.transform.position.y + visibleHeight/2 + (frameHeight - borderHeight)/2;
		objFrameRight.transform.position = new Vector3(x, y, 0.0f);
	}

	void PlaceUpFrame(float borderWidth, float borderHeight, float frameWidth, float frameHeight)
	{
		// With visible width 10 and frame width 40, x = -5 - 15 = -20. With visible height 10,
		// border 1 and frame height 20, y = 5 - 1 + 20 = 24, which is 20 above the border's inner
		// edge at 4.
		float x = usedCamera.transform.position.x - visibleWidth/2 - (frameWidth - borderWidth)/2;
		float y = usedCamera.transform.position.y + visibleHeight/2 - borderHeight + frameHeight;
		objFrameUp.transform.position = new Vector3(x, y, 0.0f);
	}

	void PlaceDownFrame(float borderWidth, float borderHeight, float frameWidth, float frameHeight)
	{
		float x = usedCamera.transform.position.x - visibleWidth/2 - (frameWidth - borderWidth)/2;
		// With visible height 10 and border 1, y = -5 + 1 = -4, the bottom border's inner edge.
		float y = usedCamera.transform.position.y - visibleHeight/2 + borderHeight;
		objFrameDown.transform.position = new Vector3(x, y, 0.0f);
	}

	void EnableFrame(GameObject obj, bool enable)
	{
		// Only direct children are switched in the loop below; deeper descendants keep their own
		// flag.
		obj.active = enable;
		
		int count = obj.transform.GetChildCount();
		for(int i = 0; i < count; i++)
		{
			Transform child = obj.transform.GetChild(i);
			child.gameObject.active = enable;
		}
	}

	public void SetGraphics()
	{
		if(!frameVisible)
			return;

		// Theme values are taken to start at 1, so the first theme maps to index 0, and only
		// themes 1 to 6 fit the six-entry arrays.
		int index = (int)WorldManager.Instance.CurrTheme-1;

		Color fgColor = COLORS_FG[index];
		Color bgColor = COLORS_BG[index];

		if(horizontalFrame)
		{
			SetColor(objFrameUp, bgColor, fgColor);
			SetColor(objFrameDown, bgColor, fgColor);
		}
		else
		{
			SetColor(objFrameLeft, bgColor, fgColor);
			SetColor(objFrameRight, bgColor, fgColor);
		}
		
	}

	/// <summary>
	/// Finds the PlaneBg and PlaneFg children by path under the frame's name and sets their shared
	/// material color, which changes every renderer using that material. GameObject.Find only
	/// returns active objects, so this depends on EnableFrame having switched the frame's children
	/// on.
	/// </summary>
	void SetColor(GameObject obj, Color bgColor, Color fgColor)
	{
		string path = obj.name + "/" + FRAME_BG_NAME;
		GameObject bgObject = GameObject.Find(path);
		bgObject.renderer.sharedMaterial.color = bgColor;

		path = obj.name + "/" + FRAME_FG_NAME;
		bgObject = GameObject.Find(path);
		bgObject.renderer.sharedMaterial.color = fgColor;
	}
}
