/*
 * Timeline control for an LED in one module slot. Tapping opens a color picker seeded with the
 * stored LEDFrameEvent. A confirmed pick updates that event, applies the color, inserts the event
 * into the timeline at its current frame and sends a named color through SwrveManager.
 * RestoreState applies a saved event the same way but does not touch the timeline.
 */
using UnityEngine;
using UnityEngine.UI;

public class LEDComponent : ModuleComponent
{
    [HideInInspector]
    public LEDColorPicker colorPicker;
    public Button button;
    public Image colorFill;
    /// <summary>
    /// Setting the color updates the fill and then calls SC. It uses setServoColor with module and
    /// slot when servo is set, and setColor with module and time otherwise.
    /// </summary>
    public Color color
    {
        get { return colorFill.color; }
        set
        {
            colorFill.color = value;
            if (servo)
            {
                SC.setServoColor(module, slot, colorFill.color);
            }
            else
            {
                SC.setColor(module, colorFill.color, time);
            }
        }
    }

    int _time = 0;
    public int time
    {
        get { return _time; }
        set
        {
            _time = value;
        }
    }

    LEDFrameEvent current = new LEDFrameEvent();

    void Awake()
    {
        button.onClick.AddListener(OnClick);
        current.color = color;
    }

    void PickerResult(bool success, object result)
    {
        if (!success) return;
        var ne = result as LEDFrameEvent;
        current.Update(ne);
        this.color = ne.color;
        timeline.InsertFrameEvent(ne, timeline.currentFrame, module, slot);

        // SWRVE EVENT
        string colorName = string.Empty;

        // Coarse naming by thresholds, with red tested first: (0.5, 0.5, 0.1) is Orange, (0.5,
        // 0.2, 0.6) is Purple, and (0.1, 0.3, 0.9) is Blue.
        if (color.r >= 0.4f)
        {
            if (color.g >= 0.7f)
            {
                colorName = "Yellow";
            }
            else if (color.g >= 0.4f)
            {
                colorName = "Orange";
            }
            else if (color.b >= 0.4f)
            {
                colorName = "Purple";
            }
            else
            {
                colorName = "Red";
            }
        }
        else
        {
            if (color.g >= 0.4f)
            {
                colorName = "Green";
            }
            else
            {
                colorName = "Blue";
            }
        }


        SwrveManager.Instance.SendEvent("Motion Slider|Eyes|Eyes", new System.Collections.Generic.Dictionary<string, string> { { "Colors", colorName } });
    }

    void OnClick()
    {
        colorPicker.Restore(current);
        colorPicker.dialogSuccess.AddListener(PickerResult);
        colorPicker.Show(true);
    }

    public override void RestoreState(FrameEvent frameEvent)
    {
        LEDFrameEvent ledFrameEvent = frameEvent as LEDFrameEvent;
        if (ledFrameEvent == null)
        {
            Debug.LogWarning("sent non LEDFrameEvent to RestoreState method");
            return;
        }
        current.Update(ledFrameEvent);
        // Takes the ceiling, then keeps the low three bits, so time stays between 0 and 7: 4.0
        // gives 4, and 9.2 gives 10 & 7 = 2. This line must come before the color line, because
        // the color setter passes time to SC.
        time = Mathf.CeilToInt(ledFrameEvent.duration) & 7;
        color = ledFrameEvent.color;
    }
}
