/*
 * Draws an in-game editor for the parameters registered with AppConfigController, one label and
 * text field per row. Opening the menu copies stored preference values into floatValues and
 * intValues. Each OnGUI call lays the rows out in parametersOrder order, writes parsed edits back
 * into those dictionaries, and offers Save, Save & Publish and Download buttons that call the
 * controller. Visibility is a static flag shared with the controller's show and hide calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppConfigMenu : MonoBehaviour
{
     
    private static AppConfigMenu instance;
     
    private static GameObject container;
    private static bool shouldDrawConfigMenu = false; 
    public Dictionary<String, float> floatValues = new Dictionary<string, float>();
    public Dictionary<String, int> intValues = new Dictionary<string, int>();
    public float firstParamValue = 0f;
    
    private Vector3 scrollViewVector = Vector3.zero;
    
    //singleton
    public static AppConfigMenu Instance
    {
       // Reuses an instance found in the scene and creates a GameObject named AppConfigMenu only
       // when none exists.
       get
       {
          if (!instance)
          {
              instance = (AppConfigMenu) FindObjectOfType(typeof (AppConfigMenu));
            
           if (!instance) 
           {
               container = new GameObject();
               container.name = "AppConfigMenu";
               instance = container.AddComponent(typeof(AppConfigMenu)) as AppConfigMenu;
           }  
          }
          return instance;
       }
    }

    public bool ShouldDrawConfigMenu {
        get { return shouldDrawConfigMenu; }
        set {
            // Only the old value is tested, so ReadData also runs when false is set while the flag
            // is already false, as happens when HideConfigMenu is called again on a hidden menu.
            bool prevVal = shouldDrawConfigMenu;
            shouldDrawConfigMenu = value;

            //if it was false before then load config values
            if (prevVal == false) {
                ReadData();
            }
        }
    }
    
    /// <summary>
    /// Assigns by key for every name the controller has a getter for, so existing entries are
    /// overwritten and none are ever removed.
    /// </summary>
    public void ReadData() {
        foreach (string key in AppConfigController.Instance.floatDelegatesGet.Keys) {
            floatValues[key] = AppConfigPreferences.GetFloat(key);
        }
        
        foreach (string key in AppConfigController.Instance.intDelegatesGet.Keys) {
            intValues[key] = AppConfigPreferences.GetInt(key);
        }

    }

    
    void OnGUI() {
        // Every row, float or int, counts toward the scroll content height.
        int size = this.floatValues.Count + this.intValues.Count;
                
        if (shouldDrawConfigMenu)
        {
            //Create menu for values that are in dictionary floatValues
            scrollViewVector = GUI.BeginScrollView(
                new Rect(20, 50, Screen.width-40, Screen.height - 140), 
                scrollViewVector, 
                new Rect(0, 0, Screen.width - 60, 50 + size * Screen.height / 12));
            
            // Rows sit Screen.height / 12 pixels apart in integer arithmetic. At a screen height
            // of 600 each row is 50 pixels lower, and three rows make the content 50 + 3 * 50 =
            // 200 pixels tall.
            int i = 0;
            
            //sort parameters by priority
            AppConfigController.Instance.parametersOrder = AppConfigController.Instance.parametersOrder.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
                
            // The dictionary is rebuilt from the sorted pairs on every OnGUI call, and OrderBy
            // keeps registration order among equal order numbers.
            foreach (string key in AppConfigController.Instance.parametersOrder.Keys) {
                if (AppConfigController.Instance.floatDelegatesGet.ContainsKey(key)) {
                    GUI.Label(new Rect(10, 10 + i * Screen.height / 12, Screen.width / 3, 25), key);
                    // floatValues must already hold the key, which ReadData fills when the menu
                    // opens. An empty or non-numeric field keeps the last value.
                    float value;
                    if (float.TryParse(GUI.TextField(new Rect(Screen.width / 3 + 20, 10 + i * Screen.height / 12, Screen.width / 3, 25), string.Empty + floatValues[key]), out value)) {
                        floatValues[key] = value;
                    }
                    i++;
                }
                
                if (AppConfigController.Instance.intDelegatesGet.ContainsKey(key)) {
                    GUI.Label(new Rect(10, 10 + i * Screen.height / 12, Screen.width / 3, 25), key);
                    int number;
                    // intValues must likewise already hold the key, and out-of-range or
                    // non-integer text keeps the last value.
                    if (int.TryParse(GUI.TextField(new Rect(Screen.width / 3 + 20, 10 + i * Screen.height / 12, Screen.width / 3, 25), string.Empty + intValues[key]), out number)) {
                        intValues[key] = number;
                    }
                    i++;
                }
            }
                        
            GUI.EndScrollView();
            
            //draw save button
            if (GUI.Button(new Rect(30, Screen.height - 70, 100, 50), "Save")) {
                AppConfigController.Instance.SaveData();
                // Hiding runs after the save, clearing the flag and firing the controller's hidden
                // delegate.
                AppConfigController.Instance.HideConfigMenu(); 
            }
        
            //draw save and publish button
            if (GUI.Button(new Rect(150, Screen.height - 70, 130, 50), "Save & Publish")) {
                AppConfigController.Instance.PublishData();
                AppConfigController.Instance.HideConfigMenu(); 
            }
            //draw download button
            if (GUI.Button(new Rect(300, Screen.height - 70, 130, 50), "Download")) {
                AppConfigController.Instance.LoadDataFromWWW();
                // Re-reads preferences after the download so the fields don't keep the values read
                // when the menu opened; the menu stays open.
                ReadData();
            }
            
            //close if back key is pressed on Android
            if (Application.platform == RuntimePlatform.Android) {
                if (Input.GetKey(KeyCode.Escape)) {
                   AppConfigController.Instance.HideConfigMenu();
                   return;
                }
            }
            
        }
       
        
    }
}
