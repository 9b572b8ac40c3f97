/*
 * Connects the server file list to the game. Start installs this object's callbacks on
 * ServerFileList, a selected file is downloaded and its contents start the game, and dismissing
 * the list turns Config's GUI buttons back on.
 */
using UnityEngine;
     
public class RemoteGUI : MonoBehaviour
{
    private StageManager stageManager;
     
 
    private GameManager gameManager;
    private string lastPath;
 
    void Start()
    {
        this.stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
 
        // Assigning with = replaces any handlers set earlier on the list.
        ServerFileList.Instance.delegateFileSelected = new ServerFileList.FileSelectedDelegate(OnFileSelected);
        ServerFileList.Instance.delegateListDismissed = new ServerFileList.ListDismissedDelegate(OnListDismissed);
    }
 
    public string GetLastPath()
    {
        return lastPath;
    }
 
    public void OnFileSelected(string path)
    {
        print("selected filename: " + path);
       
        // Kept so GetLastPath can report it; it is null until the first selection.
        lastPath = path;
 
        // StartGame gets the level text DownloadFile returns, not the selected path.
        string levelData = ServerFileList.Instance.DownloadFile(path);
 
        gameManager.StartGame(levelData, true);
    }
    
    private void OnListDismissed() {
        print("List dismissed");
        
        //enable GUI buttons from Config
        Config.drawGUIButtons = true;
    }
}
