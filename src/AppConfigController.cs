using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

//class for invoking property setter and getter
public class PropertyInvoker<T>{
       
    PropertyInfo propInfo;
    object obj;
    /// <summary>
    /// GetProperty finds public properties only. If the name matches none, propInfo stays null and
    /// the first get or set throws, not this constructor.
    /// </summary>
    public PropertyInvoker(string PropertyName, object o){
        obj = o;
        propInfo = o.GetType().GetProperty(PropertyName);
    }

    public T Property {
        // The cast unboxes, so the property type must be exactly T. A double property read as
        // float throws InvalidCastException.
        get { return (T)propInfo.GetValue(obj, null); }
        set { propInfo.SetValue(obj, value, null); }
    }
    
    public T GetProperty() {
        return Property;
    }
    
    public void SetProperty(T value) {
        Property = value;
    }
}

/// <summary>
/// Singleton that binds each registered name to a getter and setter on an app property, with
/// AppConfigPreferences as the stored copy of the values.
/// </summary>
public class AppConfigController : MonoBehaviour
{
    
    private static AppConfigController instance;
    private static GameObject container;
    //-----------------------------------------------------------------
    //delegates for synchronising values
    public delegate float FloatDelegateGet();
    public delegate void FloatDelegateSet(float inVal);
    
    public delegate int IntDelegateGet();
    public delegate void IntDelegateSet(int inVal);
   
    public delegate void ConfigMenuHiddenDelegate();
    /// <summary>
    /// Holds one callback. Assigning with = replaces any earlier subscriber.
    /// </summary>
    public ConfigMenuHiddenDelegate configMenuHiddenDelegate;
    //-----------------------------------------------------------------

    // Usually you will set your application ID in Inspector. But (for testing purposes) we can set appId in the source code
    public string appID = "testapp";
 
    //-----------------------------------------------------------------
    //dictionaries for synchronising values with delegates
    public Dictionary<String, FloatDelegateGet> floatDelegatesGet = new Dictionary<String, FloatDelegateGet>();
    public Dictionary<String, FloatDelegateSet> floatDelegatesSet = new Dictionary<String, FloatDelegateSet>();
    
    public Dictionary<String, IntDelegateGet> intDelegatesGet = new Dictionary<String, IntDelegateGet>();
    public Dictionary<String, IntDelegateSet> intDelegatesSet = new Dictionary<String, IntDelegateSet>();
    //-----------------------------------------------------------------
    public Dictionary<String, int> parametersOrder = new Dictionary<string, int>();

    /// <summary>
    /// Reuses a component already in the scene if one exists. Otherwise it creates a new GameObject
    /// to hold it.
    /// </summary>
    public static AppConfigController Instance
    {
       get
       {
          if (!instance)
          {
              instance = (AppConfigController) FindObjectOfType(typeof (AppConfigController));
           if (!instance) 
           {
                    container = new GameObject();
              container.name = "AppConfigController";
              instance = container.AddComponent(typeof(AppConfigController)) as AppConfigController;
                    instance.InitAppConfigController();
           }  
          }
          return instance;
       }
    }
    
    public void InitAppConfigController()
    {
            
    }
    

    // Called when a new parameter is added - it connects the parameter property to script
    public void RegisterFloat(string propertyName, object o, int orderNum) {
        // Delegates are bound only the first time a name is seen. A later call with another object
        // leaves the first object's property bound, but the stored value below is still pushed
        // into that first property.
        if (!floatDelegatesGet.ContainsKey(propertyName) && !floatDelegatesSet.ContainsKey(propertyName)) {
            floatDelegatesGet.Add(propertyName, new PropertyInvoker<float>(propertyName, o).GetProperty);
            floatDelegatesSet.Add(propertyName, new PropertyInvoker<float>(propertyName, o).SetProperty);
        }
        
        //if there are values in cookies: assign them
        //if there are no values in cookies, assign values from object properties
        if (AppConfigPreferences.HasKey(propertyName)) {
            // A stored value wins over the property's current value. Without one, the property's
            // value becomes the stored default and is flushed at once.
            floatDelegatesSet[propertyName].Invoke(AppConfigPreferences.GetFloat(propertyName));
        } else {
            AppConfigPreferences.SetFloat(propertyName, floatDelegatesGet[propertyName].Invoke());
            AppConfigPreferences.Flush();
        }
        
        //check for parameter in priorities dictionary
        if (!parametersOrder.ContainsKey(propertyName)) {
            // The first orderNum given for a name is kept. Later registrations cannot reorder it.
            parametersOrder.Add(propertyName, orderNum);
        }
        
    }
    
    // Called when a new parameter is added - it connects the parameter property to script
    public void RegisterInt(string propertyName, object o, int orderNum) {
        if (!intDelegatesGet.ContainsKey(propertyName) && !intDelegatesSet.ContainsKey(propertyName)) {
            intDelegatesGet.Add(propertyName, new PropertyInvoker<int>(propertyName, o).GetProperty);
            intDelegatesSet.Add(propertyName, new PropertyInvoker<int>(propertyName, o).SetProperty);
        }
        
        //if there are values in cookies: assign them
        //if there are no values in cookies, assign values from object properties
            if (AppConfigPreferences.HasKey(propertyName)) {
                intDelegatesSet[propertyName].Invoke(AppConfigPreferences.GetInt(propertyName));
            } else {
                AppConfigPreferences.SetInt(propertyName, intDelegatesGet[propertyName].Invoke());
                AppConfigPreferences.Flush();
            }
            
        //check for parameter in priorities dictionary
        if (!parametersOrder.ContainsKey(propertyName)) {
            parametersOrder.Add(propertyName, orderNum);
        }
            
    }    
    
    // Click Config Menu to enable drawing of values menu
    public void ShowConfigMenu() {
        AppConfigMenu.Instance.ShouldDrawConfigMenu = true;
    }
    
    // Click Hide Config Menu to disable drawing of values menu
    public void HideConfigMenu() {
        AppConfigMenu.Instance.ShouldDrawConfigMenu = false;
        
        //notify when the config menu is hidden
        if (configMenuHiddenDelegate != null){
            configMenuHiddenDelegate(); 
        }
    }
    
    //returns true when the config menu is running
    public bool IsConfigMenuEnabled() {
        return AppConfigMenu.Instance.ShouldDrawConfigMenu;
    }
    
    public void LoadDataFromWWW() {
        AppConfigConnect.Instance.LoadAppConfigData();
        // Pushes preferences into the properties once, right after the load call returns.
        SynchronizePreferencesWithApplication();
    }
    
    // Called to print registered parameters and values in sorted order
    public void PrintRegisteredData() {
        print("Registered data sorted by priority:");
        
        // The sort only takes effect if the rebuilt dictionary enumerates in insertion order.
        parametersOrder = parametersOrder.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
                
        foreach (string key in parametersOrder.Keys) {
            // A name registered as both float and int prints twice.
            if (floatDelegatesGet.ContainsKey(key)) {
                print(key + " = " + AppConfigPreferences.GetFloat(key));
            }
            
            if (intDelegatesGet.ContainsKey(key)) {
                print(key + " = " + AppConfigPreferences.GetInt(key));
            }
        }
    }

    // Called when parameter values need to be synchronised with the application
    public void SynchronizePreferencesWithApplication() {
        //synchronize preferences backToApplication
        foreach (string key in floatDelegatesGet.Keys) {
            // Register fills the get and set dictionaries together, so the getter keys also index
            // the setters. Every registered property is overwritten, changed or not.
            floatDelegatesSet[key].Invoke(AppConfigPreferences.GetFloat(key));
        }
        
        foreach (string key in intDelegatesGet.Keys) {
            intDelegatesSet[key].Invoke(AppConfigPreferences.GetInt(key));
        }
    }

    // Called on save button - value gets saved locally, not committed to server.
    public void SaveData() {
        // Preferences are saved first, then pushed back into the registered properties.
        AppConfigConnect.Instance.SavePreferences();
        SynchronizePreferencesWithApplication();       
    }
    
    // Called on publish button - value gets saved and commited to server.
    public void PublishData() {
        // The local save runs before the server call, so it has already happened even if the
        // upload throws.
        SaveData();
        AppConfigConnect.Instance.SaveConfigDataToServer();
    }

        
}
