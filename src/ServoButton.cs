/*
 * On click, if buildBehavior allows it, creates a servo editor panel from a prefab. The panel is
 * placed under the object named Root and recorded as buildBehavior's active editor panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServoButton : MonoBehaviour
{
    public GameObject myServoInputDialog;
    private Button thisButton;

    private void Awake()
    {
        thisButton = GetComponent<Button>();
        // Turns off the button's visual state transitions.
        thisButton.transition = Selectable.Transition.None;
        thisButton.onClick.AddListener(createEditorPanel);
    }

    private void createEditorPanel()
    {
        if (buildBehavior.canCreateEditorPanel)
        {
            GameObject instance = (GameObject)GameObject.Instantiate(myServoInputDialog);

            RectTransform rt = instance.GetComponent<RectTransform>();

            rt.transform.SetParent(GameObject.Find("Root").transform as RectTransform, false);
            buildBehavior.activeEditorPanel = instance;
        }
    }
}
