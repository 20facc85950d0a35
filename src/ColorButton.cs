/*
 * Calling OnClick raises OnClickEvent and passes subscribers the Button component on this same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour {
    public delegate void ColorButtonEvent(Button button);

    public event ColorButtonEvent OnClickEvent;

    public void OnClick() {
        // With no subscribers, nothing runs and GetComponent is skipped.
        if(OnClickEvent != null)
            OnClickEvent(gameObject.GetComponent<Button>());
    }
}
