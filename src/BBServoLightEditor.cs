using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The servo light editor of a ServoLED node: one button per servo of the current robot, copied
/// from an inactive template and showing that servo's light colour, and a palette of colour
/// buttons. Picking a servo, then a colour, stores the colour for that servo on the node.
/// </summary>
public class BBServoLightEditor : MonoBehaviour
{
    public CreateLedServo bbNode;

    [SerializeField]
    private Button servoTemplate;

    // Each palette button's image colour is a colour a servo light can be given.
    [SerializeField]
    private Button[] colorButtons;

    private Dictionary<string, Button> servoButtons = new Dictionary<string, Button>();
    private string selectedLabel;

    void Awake()
    {
        ComponentMap servos = BehaviorBuilderPage.Instance.ComponentAddresses(COMPONENT.SERVO);
        if (servos != null)
        {
            foreach (string label in servos.Keys)
            {
                Button servoButton = Instantiate(servoTemplate);
                servoButton.transform.SetParent(servoTemplate.transform.parent, false);
                servoButton.gameObject.name = "Servo" + label;
                servoButton.gameObject.SetActive(true);
                servoButton.GetComponentInChildren<Text>().text = label;

                string servoLabel = label;
                servoButton.onClick.AddListener(() => selectedLabel = servoLabel);
                servoButtons[label] = servoButton;
            }
        }

        foreach (Button colorButton in colorButtons)
        {
            Button paletteButton = colorButton;
            paletteButton.onClick.AddListener(() => SetSelectedServoColor(paletteButton.image.color));
        }
    }

    /// <summary>
    /// Shows a servo's colour by its address label; the node is not changed.
    /// </summary>
    public void SetColorByName(string label, Color color)
    {
        Button servoButton;
        if (servoButtons.TryGetValue(label, out servoButton))
        {
            servoButton.image.color = color;
        }
    }

    private void SetSelectedServoColor(Color color)
    {
        if (selectedLabel == null)
        {
            return;
        }

        bbNode.servoColors[selectedLabel] = color;
        SetColorByName(selectedLabel, color);

        if (sfxManager.instance != null)
        {
            sfxManager.instance.defaultButton.Play();
        }
    }
}
