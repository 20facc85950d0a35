using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The servo picker of the servo editors: one button per servo of the current robot, copied from
/// an inactive template and labelled with the servo's address label. The chosen button is shown
/// white and the others grey.
/// </summary>
public class BBServoDisplay : MonoBehaviour
{
    [SerializeField]
    private Button servoTemplate;

    private Dictionary<string, Button> servoButtons = new Dictionary<string, Button>();
    private string selectedLabel;

    public void InitDisplay()
    {
        ComponentMap servos = BehaviorBuilderPage.Instance.ComponentAddresses(COMPONENT.SERVO);
        // A robot without servos gives no map, and the picker stays empty.
        if (servos == null)
        {
            return;
        }

        foreach (string label in servos.Keys)
        {
            Button servoButton = Instantiate(servoTemplate);
            servoButton.transform.SetParent(servoTemplate.transform.parent, false);
            servoButton.gameObject.name = "Servo" + label;
            servoButton.gameObject.SetActive(true);
            servoButton.GetComponentInChildren<Text>().text = label;

            string servoLabel = label;
            servoButton.onClick.AddListener(() => SelectServo(servoLabel));
            servoButtons[label] = servoButton;
        }
    }

    public void SelectServo(string label)
    {
        selectedLabel = label;

        foreach (var kvp in servoButtons)
        {
            kvp.Value.image.color = (kvp.Key == label) ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// Hides a servo that may not be chosen here, e.g. the one the other half of a combo drives.
    /// </summary>
    public void HideServo(string label)
    {
        Button servoButton;
        if (servoButtons.TryGetValue(label, out servoButton))
        {
            servoButton.gameObject.SetActive(false);
        }
    }

    public ComponentAddress GetSelectedComponentAddress()
    {
        return CreateLedServo.ComponentAddressFromString(selectedLabel);
    }
}
