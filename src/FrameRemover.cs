/*
 * Removes menu frame pieces that do not fit the screen's aspect ratio and, in the menu scene,
 * rescales the orthographic camera. Start compares the width-to-height ratio with idealAspect.
 * Each frame it destroys is first nulled out in the transition manager's share arrays, so later
 * ownership changes never see a destroyed element.
 */
using UnityEngine;

/// <summary>
/// Class responsible for hiding the menu frame for given aspects.
/// </summary>
public class FrameRemover : MonoBehaviour
{

    /// <summary>
    /// Sets menu frame visibility according aspect ratio.
    /// </summary>
    public void Start()
    {
        float aspect = (float)Screen.width / Screen.height;
        // Narrower than or about equal to ideal. Example: 1024x768 gives 1.333, so the side frames
        // go and the camera's orthographic size grows by 1.5/1.333, which is 1.125, keeping the
        // visible width.
        if (aspect - idealAspect < 0.01f)
        {
            if (isInMenu)
            {
                SetCameraSize(aspect);
            }

            RemoveLeftAndRightFrames();
        }

        // Wider than or about equal to ideal. A 1.5 screen falls within 0.01 of both tests, so all
        // four frames are removed.
        if (aspect - idealAspect > -0.01f)
        {
            RemoveUpAndDownFrames();
        }
    }


    /// <summary>
    /// Setups class.
    /// </summary>
    public void Awake()
    {
        // Detects the menu scene by the presence of WorldSelectionMenu; the camera is rescaled
        // only there.
        isInMenu = GameObject.Find("WorldSelectionMenu") != null;
        transitionManager = FindObjectOfType(typeof(FlymeTransitionManager)) as FlymeTransitionManager;
    }


    private void RemoveLeftAndRightFrames()
    {
        foreach (TouchMenuManager menu in MainMenuManager.Instance.Menus.Values)
        {
            Transform leftFrame = menu.transform.FindChild("MenuFrameLeft");
            Transform rightFrame = menu.transform.FindChild("MenuFrameRight");

            if (leftFrame != null)
            {
                DestroyAndClear(leftFrame.gameObject);
            }

            if (rightFrame != null)
            {
                DestroyAndClear(rightFrame.gameObject);
            }
        }
    }


    private void RemoveUpAndDownFrames()
    {
        foreach (TouchMenuManager menu in MainMenuManager.Instance.Menus.Values)
        {
            Transform upFrame = menu.transform.FindChild("MenuFrameUp");
            Transform downFrame = menu.transform.FindChild("MenuFrameDown");

            if (upFrame != null)
            {
                DestroyAndClear(upFrame.gameObject);
            }

            if (downFrame != null)
            {
                DestroyAndClear(downFrame.gameObject);
            }
        }
    }


    private void SetCameraSize(float aspect)
    {
        Camera camera = Camera.main;

        // Keeps the horizontal extent: the width seen at idealAspect is divided by the real aspect
        // to get the new half-height.
        float width = camera.orthographicSize * idealAspect;
        float newOrthoSize = width / aspect;
        camera.orthographicSize = newOrthoSize;
    }


    private void DestroyAndClear(GameObject obj)
    {
        NullInTransitionShareArray(obj);
        Destroy(obj);
    }


    /// <summary>
    /// Elements without a MenuElement component are not in any share array and are skipped. Every
    /// matching slot in all three arrays is cleared.
    /// </summary>
    private void NullInTransitionShareArray(GameObject obj)
    {
        MenuElement element = obj.GetComponent<MenuElement>();
        if (element == null)
        {
            return;
        }

        for (int i = 0; i < transitionManager.ElementsToShare.Length; ++i)
        {
            if (transitionManager.ElementsToShare[i] == element)
            {
                transitionManager.ElementsToShare[i] = null;
            }
        }

        for (int i = 0; i < transitionManager.ElementsToShareMainMenu.Length; ++i)
        {
            if (transitionManager.ElementsToShareMainMenu[i] == element)
            {
                transitionManager.ElementsToShareMainMenu[i] = null;
            }
        }

        for (int i = 0; i < transitionManager.ElementsToShareShopMenu.Length; ++i)
        {
            if (transitionManager.ElementsToShareShopMenu[i] == element)
            {
                transitionManager.ElementsToShareShopMenu[i] = null;
            }
        }
    }


    private bool isInMenu;
    private FlymeTransitionManager transitionManager;

    public float idealAspect = 1.5f;
}
