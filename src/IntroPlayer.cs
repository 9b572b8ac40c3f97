using UnityEngine;

/// <summary>
/// Helper class that plays intro video at the beggining of the game.
/// </summary>
public class IntroPlayer : MonoBehaviour {

    /// <summary>
    /// The flag is static, so it lasts across scene loads and the intro plays once per app run.
    /// </summary>
    private static bool wasIntroPlayed = false;
    private bool loadMenuInNextUpdate;


    public void Update()
    {
        // The movie call returns once playback ends, so the next Update starts the plugin and
        // loads the first menu. While the intro is not playing, the camera stays on Frame0.
        if (loadMenuInNextUpdate)
        {
            WrapperPlugin plugin = FindObjectOfType(typeof(WrapperPlugin)) as WrapperPlugin;
            plugin.RealAwake();

            MainMenuManager.Instance.LoadInitMenu();
            // Once: disabled as Start does when the intro was played before.
            this.enabled = false;
        }
        else
        {
            GameObject frame = GameObject.Find("Frame0");
            Camera.main.transform.position = new Vector3(frame.transform.position.x, frame.transform.position.y, 0);
        }
    }


    /// <summary>
    /// Starts the video if was not displayed yet.
    /// </summary>
    public void Start()
    {
        if (!wasIntroPlayed)
        {
            PlayIntro();
        }
        else
        {
            MainMenuManager.Instance.LoadInitMenu();
            // Disabled so that Update does not keep moving the camera once the menu has loaded.
            this.enabled = false;
        }
    }


    public void PlayIntro()
    {
        wasIntroPlayed = true;
        loadMenuInNextUpdate = true;
        iPhoneUtils.PlayMovie("TDL_INTRO_final.mp4", Color.black,
            iPhoneMovieControlMode.CancelOnTouch, iPhoneMovieScalingMode.AspectFit);
    }
}
