/*
 * Modal color dialog built on a color wheel. OK, cancel and servoOnBB each fire dialogSuccess
 * once, then clear its listeners and hide, so callers must add their listener again before each
 * Show. Cancel reports false with white.
 */
using UnityEngine;
using UnityEngine.UI;
public class ServoColorPicker : ModalDialog
{
    public Button okay;
    public Button cancel;
    public CanvasGroup buttonGroup;
    public ColorWheelReader colorWheel;

    /// <summary>
    /// The OK and cancel buttons cannot be pressed while a finger is on the wheel.
    /// </summary>
    private void FingerDownOnPicker(bool down)
    {
        if (down)
        {
            buttonGroup.interactable = false;
        }
        else
        {
            buttonGroup.interactable = true;
        }
    }

    public void Restore(Color restore)
    {
        colorWheel.color = restore;
    }

    private void Awake()
    {
        colorWheel.fingerDown.AddListener(FingerDownOnPicker);
        okay.onClick.AddListener(OnButtonOK);
        cancel.onClick.AddListener(OnButtonCancel);
    }
    public void OnButtonOK()
    {
        dialogSuccess.FireEvent(true, colorWheel.color);
        dialogSuccess.ClearListeners();
        Show(false);
    }

    public void servoOnBB(Color myColor)
    {
        dialogSuccess.FireEvent(true, myColor);
        dialogSuccess.ClearListeners();
        Show(false);
    }

    public void OnButtonCancel()
    {
        dialogSuccess.FireEvent(false, Color.white);
        dialogSuccess.ClearListeners();
        Show(false);
    }
}
