/*
 * UI manager that adds a HelpShiftContent component to itself in Awake and exposes it for help
 * screens. It leaves the window flow by closing all open windows, waiting a delay, then opening
 * nextPage and starting the tutorial when it is active.
 */
using UnityEngine;
using System.Collections;
public class NorroZoUIManager : LiteUIManager
{
    private HelpShiftContent helpShiftContent;


    public PageManagerSingleton.PAGE nextPage;

    /// <summary>
    /// Returns null until Awake has added the component.
    /// </summary>
    public HelpShiftContent GetHSContent()
    {
        return helpShiftContent;
    }

    void Awake()
    {
        helpShiftContent = gameObject.AddComponent<HelpShiftContent>();

    }

    public void CloseAllWindowsAndGoToMainMenu(float delay = 0.25f)
    {
        StartCoroutine(WaitAndGoToMainMenu(delay));
    }

    IEnumerator WaitAndGoToMainMenu(float delay)
    {
        CloseAllOpenedWindows();
        // The page changes only after the delay, 0.25 seconds by default, has passed since all
        // windows were told to close.
        yield return new WaitForSeconds(delay);
        GoToMainMenu();
    }

    public void GoToMainMenu()
    {
        PageManagerSingleton pm = PageManagerSingleton.Instance;
        pm.OpenPage(nextPage);
        if (TutorialManager.ACTIVE)
        {
           TutorialManager.instance.StartTutorial();
        }

    }

    public void ShowHelpShift()
    {
        helpShiftContent.ShowContent();
    }
}
