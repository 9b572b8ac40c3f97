/*
 * Finds the scene's StatisticsController when awakened, and can ask the MenuTransitionManager to
 * switch back to the active main menu.
 */
using UnityEngine;

public class GuiStatistic : MonoBehaviour
{
    private StatisticsController stats;

    private bool unlock;

    public void Awake()
    {
        stats = FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
        unlock = false;
        
    }

    private void Reload()
    {
        var transition = FindObjectOfType(typeof(MenuTransitionManager)) as MenuTransitionManager;
        transition.ChangeMenu(MainMenuManager.Instance.ActiveMainMenu, null);
    }


}
