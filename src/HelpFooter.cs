/*
 * Highlights one help-footer button by placing a blocking panel directly behind it among its
 * siblings. SetButtonPressed must be called first to choose the button, and PressedButton then
 * shows or hides the panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpFooter : MonoBehaviour {
    [SerializeField]
    Button[] buttonsToDisable;
    [SerializeField]
    GameObject blockingPanel;
    [SerializeField]
    GameObject altBlockingPanel;

    Button pressedButton;

    public void SetButtonPressed(Button button) {
        pressedButton = button;
    }

    public void PressedButton(bool pressed) {
        altBlockingPanel.SetActive(pressed);
        // For the fourth entry of buttonsToDisable, the alternate panel stays hidden and the main
        // panel keeps its place.
        if(pressedButton.gameObject == buttonsToDisable[3].gameObject) {
            altBlockingPanel.SetActive(false);
        } else {
            // The button becomes the last sibling and the panel sits just before it, so the panel
            // covers everything except that button.
            blockingPanel.transform.parent = pressedButton.transform.parent;
            pressedButton.transform.SetSiblingIndex(pressedButton.transform.parent.childCount - 1);
            blockingPanel.transform.SetSiblingIndex(pressedButton.transform.GetSiblingIndex() - 1);
        }
        blockingPanel.SetActive(pressed);

        if(!pressed) {
            // On release, the panel returns to the end of the sibling list.
            blockingPanel.transform.SetSiblingIndex(pressedButton.transform.parent.childCount - 1);
        }
    }
}
