/*
 * Passes ShowSlider and HideSlider through to the bottom-slider calls on the TutorialManager
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleScanningPageParts : MonoBehaviour
{
    public Image[] images;
    public GameObject[] objects;
    public ScanManager scanManager;

    private bool toggled;

    public void Toggle()
    {
    }
    public void ShowSlider()
    {
        TutorialManager.instance.ShowBottomSlider();
    }

    public void HideSlider()
    {
        TutorialManager.instance.CloseBottomSlider();
    }
}
