/*
 * Shows the HUD counters for lives, time and diamonds, using values read from GameplayManager.
 * Start finds the manager, the avatar camera and six tk2d text meshes (a main text and a shadow
 * copy for each counter), attaches the display methods to the public delegates and places the HUD
 * once. Time is redrawn every frame from Update. Lives and diamonds are redrawn only when
 * GameplayManager invokes OnLifeChanged or OnDiamondChanged, or when Refresh invokes both.
 */
using UnityEngine;
using System.Text;
using System;

public class GUIBehaviour : MonoBehaviour
{
    #region Subtypes

    public delegate void HandlerModel();
    #endregion

    #region Private Fields

    /// <summary>
    /// Read only by PlaceGUI, which uses it to size the HUD offset.
    /// </summary>
    private AvatarCameraBehaviour cameraBehaviour;


    private GameplayManager gameplayManager;
    /// <summary>
    /// GameplayManager invokes these directly. They stay null until Start attaches the handlers, so
    /// they must not be invoked before Start has run.
    /// </summary>
    public HandlerModel OnDiamondChanged;
    public HandlerModel OnTimeChanged;
    public HandlerModel OnLifeChanged;

    private GameObject objTextLife;
    private GameObject objTextTime;
    private GameObject objTextDiamonds;
    private tk2dTextMesh textLife;
    private tk2dTextMesh textTime;
    private tk2dTextMesh textDiamonds;

    /// <summary>
    /// Each shadow mesh gets the same string as its main mesh, and both are committed together.
    /// </summary>
    private tk2dTextMesh textLifeShadow;
    private tk2dTextMesh textTimeShadow;
    private tk2dTextMesh textDiamondsShadow;

    #endregion

    #region Public Methods

    // Use this for initialization
    private void Start()
    {
        cameraBehaviour = GameObject.Find("Avatar").GetComponent<AvatarCameraBehaviour>();
        gameplayManager = (GameplayManager)FindObjectOfType(typeof(GameplayManager));
        // Placement GUI
        objTextLife = GameObject.Find("GameUI/TextLife");
        objTextTime = GameObject.Find("GameUI/TextTime");
        objTextDiamonds = GameObject.Find("GameUI/TextCrystals");
        textLife = objTextLife.GetComponent<tk2dTextMesh>();
        textTime = objTextTime.GetComponent<tk2dTextMesh>();
        textDiamonds = objTextDiamonds.GetComponent<tk2dTextMesh>();

        textLifeShadow = GameObject.Find("GameUI/TextLifeShadow").GetComponent<tk2dTextMesh>();
        textTimeShadow = GameObject.Find("GameUI/TextTimeShadow").GetComponent<tk2dTextMesh>();
        textDiamondsShadow = GameObject.Find("GameUI/TextCrystalsShadow").GetComponent<tk2dTextMesh>();

        OnDiamondChanged += DiamondChanged;
        OnLifeChanged += LifeChanged;
        OnTimeChanged += TimeFinished;
        PlaceGUI();
    }

    // Update is called once per frame
    private void Update()
    {
        DisplayTime();
    }

    /// <summary>
    /// GameplayManager calls this after resetting its values. Time needs no call here because
    /// Update already redraws it each frame.
    /// </summary>
    public void Refresh()
    {
        OnDiamondChanged();
        OnLifeChanged();

    }
    #endregion

    #region Private Methods
    private void DiamondChanged()
    {
        DisplayDiamonds();
    }

    /// <summary>
    /// Attached to OnTimeChanged but has no body, so the event fired when time reaches zero changes
    /// nothing here. The time text still refreshes through Update.
    /// </summary>
    private void TimeFinished()
    {
    }

    private void LifeChanged()
    {
        DisplayLifes();
    }


    private void DisplayLifes()
    {
        StringBuilder str = new StringBuilder();

        string backChar = "/";
        // CurrLifes can drop to -1 when the last life is lost. The clamp shows it as 0, so -1 of 3
        // displays "0/3".
        int currLifes = Mathf.Max(0, gameplayManager.CurrLifes);
        str.Append(currLifes);
        str.Append(backChar);
        str.Append(gameplayManager.TotalLifes);

        textLife.text = str.ToString();
        // Commit makes the new text take effect on the tk2d mesh. The shadow copy is committed
        // separately below.
        textLife.Commit();

        textLifeShadow.text = str.ToString();
        textLifeShadow.Commit();
    }

    private void DisplayTime()
    {
        StringBuilder str = new StringBuilder();

        string backChar = "/";
        str.Append(BuildTime(gameplayManager.CurrTime));
        str.Append(backChar);
        str.Append(BuildTime(gameplayManager.TotalTime));

        textTime.text = str.ToString();
        textTime.Commit();

        textTimeShadow.text = str.ToString();
        textTimeShadow.Commit();
    }

    private void DisplayDiamonds()
    {
        StringBuilder str = new StringBuilder();
        String backChar = "/";
        str.Append(gameplayManager.CurrDiamonds);
        str.Append(backChar);
        str.Append(gameplayManager.TotalDiamonds);

        textDiamonds.text = str.ToString();
        textDiamonds.Commit();

        textDiamondsShadow.text = str.ToString();
        textDiamondsShadow.Commit();
    }

    /// <summary>
    /// The value is in seconds, e.g. 125.7 gives "2:05".
    /// Negative input would give negative parts, but CurrTime is clamped at zero.
    /// </summary>
    private string BuildTime(float timeInSec)
    {
        int min = (int)(timeInSec / 60.0f);
        int sec = (int)(timeInSec % 60);  
        
        String colon = ":";
        StringBuilder str = new StringBuilder();

        str.Append(min);
        str.Append(colon);
        // Pads the seconds to two digits, so 65 seconds gives "1:05" rather than "1:5".
        if (sec < 10)
        {
            str.Append("0");
        }
        str.Append(sec);

        return str.ToString();
    }

    private void PlaceGUI()
    {
        Debug.Log("PlaceGUI");
        Camera HUD = GameObject.Find("HUD Camera").GetComponent<Camera>();

        // orthographicSize is half the view height, so height and width here are half-extents of
        // the HUD camera's view.
        float height = HUD.orthographicSize;
        float width = height * HUD.aspect;

	
        // Place GUI text
        float x = 2.0f * cameraBehaviour.BorderRightWorld / cameraBehaviour.VisibleWidth;


        float y = 0.0f;

        // x is a ratio taken from the avatar camera, and y is fixed at zero, so the HUD sits 88%
        // of the half height above the HUD camera centre. For example, x = 0.1 with a half width
        // of 8 gives a rightward offset of 0.95 * 0.9 * 8 = 6.84.
        Vector3 pos = new Vector3(
            HUD.transform.position.x + 0.95f * (1 - x) * width, 
            HUD.transform.position.y + 0.88f * (1 - y) * height, 
            0.0f
        );

        // Moves the object that holds this component. It runs only from Start, so a later change
        // of aspect leaves the HUD where it was.
        transform.position = pos;
    }
    #endregion
}
