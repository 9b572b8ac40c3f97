/*
 * Loads and saves a configuration file shared with a remote server, and reports each step through
 * optional delegates. Loading blocks the caller while it downloads into
 * AppConfigPreferences.localFilePath, then wipes and re-initializes the preferences from that
 * file. Saving first copies the menu's float and int values into the preferences, then uploads the
 * local file in a coroutine that posts it as a form. Callers reach the single component through
 * Instance, which finds or creates it.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;

using UnityEngine;

public class AppConfigConnect : MonoBehaviour {
	public delegate void OnConfigDataLoadingStarted();
	public delegate void OnConfigDataLoadingCompleted();
	public delegate void OnConfigDataLoadingError(string  error);
	public delegate void OnConfigDataSavingStarted();
	public delegate void OnConfigDataSavingCompleted();
	public delegate void OnConfigDataSavingError(string  error);
	
	public OnConfigDataLoadingStarted delegateOnConfigDataLoadingStarted;
	public OnConfigDataLoadingCompleted delegateOnConfigDataLoadingCompleted;
	public OnConfigDataLoadingError delegateOnConfigDataLoadingError;
	
	public OnConfigDataSavingStarted delegateOnConfigDataSavingStarted;
	public OnConfigDataSavingCompleted delegateOnConfigDataSavingCompleted;
	public OnConfigDataSavingError delegateOnConfigDataSavingError;
	
	private static AppConfigConnect instance; 
	private static GameObject container;
	
	private string uploadURL = "http://config.example/balancemenu/";
	
	private string uploadedFilePath = "http://config.example/balancemenu/upload/"; 
	
	/// <summary>
	/// A setting (the host's --server option, tests): when set, the "scheme://host:port" of the
	/// server reached instead of the one in the addresses above, e.g. the loopback stand-in.
	/// </summary>
	public static string Server;
	
	void Awake() {
		if (Server != null) {
			// Only the path of each address is kept; it begins with a slash, so Server is joined
			// to it with nothing between them. This runs once per component, so Server must be set
			// before Instance first creates the object or the scene's own copy wakes.
			uploadURL = Server + new Uri(uploadURL).AbsolutePath;
			uploadedFilePath = Server + new Uri(uploadedFilePath).AbsolutePath;
		}
	}
	
	public static AppConfigConnect Instance {
		get {
			// Unity objects compare as false once destroyed, so a destroyed instance is replaced
			// by a found or newly created one.
			if (!instance) {
				instance = (AppConfigConnect)FindObjectOfType(typeof(AppConfigConnect)); 
				if (!instance) {
					container = new GameObject();
					container.name = "AppConfigConnect";
					
					instance = container.AddComponent(typeof(AppConfigConnect)) as AppConfigConnect;
				}
			}
			return instance;
		}
	}
	
	public void LoadAppConfigData() {
		LoadConfigDataFromServer();
		
		// This runs after the download, so a default written here is not erased by the DeleteAll
		// that a successful load performs.
		if(!AppConfigPreferences.HasKey("version"))
		{
			AppConfigPreferences.SetString("version", "1.0");
			AppConfigPreferences.Flush();
		}
	}
	
	public bool LoadConfigDataFromServer(){
		string dataURL = uploadedFilePath + AppConfigPreferences.CONFIG_FILE_NAME;
		
		WebClient webClient = new WebClient();
	  	
        if(delegateOnConfigDataLoadingStarted != null)
            delegateOnConfigDataLoadingStarted();
        try 
        { 		
            // The download is synchronous and blocks the frame until it ends; only WebException is
            // caught, so any other failure propagates to the caller and no error delegate fires.
            webClient.DownloadFile(new System.Uri(dataURL), AppConfigPreferences.localFilePath);
        } 
        catch (WebException ex) 
        { 
            MonoBehaviour.print("Web Exception");
            if(delegateOnConfigDataLoadingError != null)
                delegateOnConfigDataLoadingError(ex.Message);
            return false;
        }
        
        ConfigDataDownloadCompleted();
        return true;
	}
	
	private void ConfigDataDownloadCompleted(){
		// Every stored preference is dropped before Init reads the new file, so keys missing from
		// the download do not survive.
		AppConfigPreferences.DeleteAll();
		AppConfigPreferences.Init();
		
		if(delegateOnConfigDataLoadingCompleted != null)
            delegateOnConfigDataLoadingCompleted();
    }
	
	public void SavePreferences(){
		// Each menu value overwrites any stored value with the same key; keys present only in the
		// preferences are left untouched.
		foreach(string floatKey in AppConfigMenu.Instance.floatValues.Keys){
			AppConfigPreferences.SetFloat(floatKey,AppConfigMenu.Instance.floatValues[floatKey]);
		}
		foreach(string intKey in AppConfigMenu.Instance.intValues.Keys){
			AppConfigPreferences.SetInt(intKey,AppConfigMenu.Instance.intValues[intKey]);
		}
		AppConfigPreferences.Flush();
	}
	
	public void SaveConfigDataToServer(){
		// With no local file, nothing is uploaded and no saving delegate fires.
		if (File.Exists(AppConfigPreferences.localFilePath)) {
			UploadFile(AppConfigPreferences.localFilePath,uploadURL);
		}
	}
	
	IEnumerator UploadFileCoroutine(string localFileName, string uploadURL) {
  	 	
	    // The local file is read through WWW so that its bytes are available inside the coroutine
	    // before the POST is built.
	    WWW localFile = new WWW("file:///" + localFileName);
	    yield return localFile;
	    if(localFile.error == null) 
	        Debug.Log("Loaded file successfully");
	    else {
			if(delegateOnConfigDataSavingError != null)
               delegateOnConfigDataSavingError("Open file error: "+ localFile.error);
	        Debug.Log("Open file error: "+ localFile.error);		
	        yield break; // stop the coroutine here
	    }
	    WWWForm postForm = new WWWForm();
	    postForm.AddBinaryData("theFile", localFile.bytes, localFileName, "text/plain");
		postForm.AddField("protection","UPLOAD_PROTECTION_KEY");
		
	    // Passing a form makes this a POST; the multipart body carries the file under "theFile"
	    // together with the extra form field.
	    WWW upload = new WWW(uploadURL, postForm);        
	    yield return upload;
	    if (upload.error == null)
	    {
	        Debug.Log("upload done :" + upload.text);
	        if(delegateOnConfigDataSavingCompleted != null)
                delegateOnConfigDataSavingCompleted();
	    }
	    else {
	        Debug.Log("Error during upload: " + upload.error);
			if(delegateOnConfigDataSavingError != null)
                delegateOnConfigDataSavingError(upload.error);
		}
    }
	
	/// <summary>
	/// The started delegate fires synchronously, and completion or error comes frames later from
	/// the coroutine, which stops if this component is disabled or destroyed.
	/// </summary>
	public void UploadFile(string localFileName, string uploadURL) {
		if(delegateOnConfigDataSavingStarted != null)
            delegateOnConfigDataSavingStarted();
        StartCoroutine(UploadFileCoroutine(localFileName, uploadURL));
	}
	
}
