/*
 * Turns a press held on an interactable button for longer than holdDuration seconds into a
 * buttonHeld event; OnFingerDown starts a frame-by-frame timer coroutine and CancelFingerDown
 * stops it before it fires.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TriggerOnHoldButton : MonoBehaviour

{
    public Button button;
    public EventDispatcher buttonHeld = new EventDispatcher();
    public float holdDuration = 2.0f;
    private bool fingerDown = false;

    public void OnFingerDown()
    {
        if (!button.IsInteractable())
            return;
        fingerDown = true;
        StartCoroutine(HoldTimer());
    }

    private IEnumerator HoldTimer()
    {
        float duration = 0f;
        // Accumulates frame time, so the event fires on the first frame the total exceeds
        // holdDuration.
        while (duration <= holdDuration)
        {
            duration += Time.deltaTime;
            yield return null;
        }
        OnButtonHeld();
    }

    private void OnButtonHeld()
    {
        fingerDown = false;
        this.buttonHeld.FireEvent();
    }

    public void CancelFingerDown()
    {
        if (!fingerDown || !(button.IsInteractable()))
            return;
        fingerDown = false;
        print("CancelFingerDown");
        StopAllCoroutines();

    }
}
