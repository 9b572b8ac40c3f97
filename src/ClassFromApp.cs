/*
 * Exposes three values to the config menu and, while the game is paused, shows a button that opens
 * the menu. Start installs the hidden callback and registers the properties. Config.drawGUIButtons
 * is cleared when the button opens the menu and set again by the callback when the menu closes.
 */
using UnityEngine;

public class ClassFromApp : MonoBehaviour {
    
    private float myValue = 9f;
    private Vector3 myVector = Vector3.zero;
    private int myIntValue = 1;
    private float anotherValue = 666f;
    public static string textFieldContents = "Contents";
    public static string notificationContents = string.Empty;
 
    void Start() {
        AppConfigController.Instance.configMenuHiddenDelegate = new AppConfigController.ConfigMenuHiddenDelegate(ConfigMenuHidden);
        // Names must match public properties, because registration finds them by reflection.
        // Stored preferences replace the field values; when none are stored, the current ones,
        // such as 9, are saved instead.
        AppConfigController.Instance.RegisterFloat("MyValue", this, Config.ORDER_GATE + 1);
        AppConfigController.Instance.RegisterFloat("MyAnotherValue", this, Config.ORDER_GATE + 2);
        AppConfigController.Instance.RegisterInt("MyIntValue", this, Config.ORDER_GATE + 3);
    }
     
    void Update() {
        
    }

    public float MyValue {
        get { return myValue; }
        set { myValue = value; }
    }

    public float MyAnotherValue {
        get { return anotherValue; }
        set { anotherValue = value; }
    }

    public int MyIntValue {
        get { return myIntValue; }
        set { myIntValue = value; }
    }

    private void ConfigMenuHidden() {
        Config.drawGUIButtons = true;
    }

    void OnGUI() {
        
        if (!GameplayManager.gameIsPaused()) {
            return;
        }
        
        float buttonHeight = Screen.height / 12;
        
        if (!AppConfigController.Instance.IsConfigMenuEnabled()) {

            if(!Config.drawGUIButtons) { return;}

            //show values button
            if (GUI.Button(new Rect(20, Screen.height-Screen.height/9, 100, buttonHeight), "Config Menu")) {
                AppConfigController.Instance.ShowConfigMenu();
                Config.drawGUIButtons = false;
            }
        }
    }
}
