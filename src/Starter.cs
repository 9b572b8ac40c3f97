/*
 * Starts the level chosen by LevelStarter's static theme and level number, once, from the first
 * Update after Start has found the managers.
 */
using UnityEngine;


public class Starter : MonoBehaviour
{
    private const string DEFAULT_MAP_PATH = "Levels/concourse"; // default map - concourse
    private StageManager stageManager;
    private MapScrollBehaviour mapScroll;
    private GameManager gameManager;
    private bool started = false;

    // Use this for initialization
    void Start()
    {
        stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();
        mapScroll = GameObject.Find("StageManager").GetComponent<MapScrollBehaviour>();
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
        started = false;

    }

    // Update is called once per frame
    void Update()
    {
        // The flag limits the call to once per component; Start sets it back to false.
        if (!started)
        {
            started = true;
            StartGame();
        }
    }
    
    void StartGame() {
        gameManager.StartGame((int) LevelStarter.ThemeToLoad, LevelStarter.LevelNumberToLoad);
    }
    
}
