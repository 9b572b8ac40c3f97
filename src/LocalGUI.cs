/*
 * While the game is paused, shows a Levels button that toggles a column of buttons, one per entry
 * in LEVEL_NAMES. Clicking one of them starts that level through GameManager and closes the list.
 */
using UnityEngine;
 
public class LocalGUI : MonoBehaviour
{
    
    static private string[] LEVEL_NAMES = { 
       "2-2",
       "Bieznia",
       "druga",
       "Gangbang",
       "piata",
       "slalom",
       "szosta",
       "Tunel"
    };
 
    private const string CATALOG = "Levels/Test";
 
    private GameManager gameManager;
    private bool showContent;
 
    void Start()
    {
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;

        showContent = false;
    }

    void Update() {
        
    }
 
    void OnGUI()
    {
        if (!GameplayManager.gameIsPaused()) {
            return;
        }
        
        const float width = 100.0f;
        const float height = 30.0f;

        if (GUI.Button(new Rect(20, Screen.height / 2, width, height), "Levels"))
        {
            showContent = !showContent;
        }

        if (showContent)
        {
            DrawContent(LEVEL_NAMES);
        }
    }
 
    void DrawContent(string[] fileNames)
    {
        for(int i = 0; i < fileNames.Length; ++i)
        {
           // Buttons sit Screen.height / 10 apart, starting one step down. At a screen height of
           // 600, the third entry (i = 2) is drawn at 60 + 120 = 180.
           if (GUI.Button(new Rect(150, (Screen.height / 10) + (i * Screen.height / 10), 100.0f, 30.0f), fileNames[i]))
           {
              // Start game
              string path = CATALOG + "/" + fileNames[i];
              // The path is CATALOG plus the name, such as Levels/Test/Tunel.
              gameManager.StartGame(path, false);
              showContent = false;
           }
        }
    }
}
