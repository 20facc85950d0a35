/*
 * Modal color and duration picker that reports its result through dialogSuccess. OK sends a new
 * LEDFrameEvent built from the slider and wheel, and Cancel sends false with null. eyesOnBB and
 * stopEyesOnBB send values supplied by the caller. Every exit clears the listeners after firing,
 * so each listener hears one result, and then hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class LEDColorPicker : ModalDialog 
{
    public Button okay;
    public Button cancel;
    public Slider duration;
    public CanvasGroup buttonGroup;
    public ColorWheelReader colorWheel;
    public LEDFrameEvent currentResult;

    /// <summary>
    /// Blocks the OK and Cancel group while a finger is down on the wheel, and unblocks it on
    /// release.
    /// </summary>
    void FingerDownOnPicker(bool down)
    {
        if(down)
        {
            buttonGroup.interactable = false;
        }
        else
        {
            buttonGroup.interactable = true;
        }
    }

    public void Restore(LEDFrameEvent restore)
    {
        colorWheel.color = restore.color;
        duration.value = restore.duration;
    }

    protected override void InitializePanel()
    {
        colorWheel.fingerDown.AddListener(FingerDownOnPicker);
        okay.onClick.AddListener(OnButtonOK);
        cancel.onClick.AddListener(OnButtonCancel);
        base.InitializePanel();
    }

    public void OnButtonOK()
    {
        LEDFrameEvent result = new LEDFrameEvent();
        result.duration = duration.value;
        result.color = colorWheel.color;
        dialogSuccess.FireEvent(true, result);
        dialogSuccess.ClearListeners();
        Show(false);
    }

    /// <summary>
    /// Reuses currentResult from the last eyesOnBB call, setting duration 0 and the color blue.
    /// </summary>
    public void stopEyesOnBB()
    {
        LEDFrameEvent result = currentResult;
        result.duration = 0;
        result.color = Color.blue;
        dialogSuccess.FireEvent(true, result);
        dialogSuccess.ClearListeners();
        Show(false);
    }

    public void eyesOnBB(float duration, Color color)
    {
        currentResult = new LEDFrameEvent();
        LEDFrameEvent result = currentResult;
        result.duration = duration;
        result.color = color;
        dialogSuccess.FireEvent(true, result);
        dialogSuccess.ClearListeners();
        Show(false);
    }

    public void OnButtonCancel()
    {
        dialogSuccess.FireEvent(false, null);
        dialogSuccess.ClearListeners();
        Show(false);
    }
}
