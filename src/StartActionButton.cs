/*
 * On a click, asks the VSLManager to launch a starting point, using the input field's text when
 * one is set and the fixed label otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartActionButton : MonoBehaviour
{

    [SerializeField]
    VSLManager targetObject;

    public string targetLabel = string.Empty;

    public InputField startInput;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnMouseDown()
    {
        if (targetObject == null)
        {
            return;
        }
        if (targetLabel == null)
        {
            return;
        }

        // The label must be non-empty even when the input field supplies the launched text.
        if (targetLabel == string.Empty)
        {
            return;
        }

        if (startInput == null)
        {
            targetObject.LaunchStartingPoint(targetLabel);
        }
        else
        {
            targetObject.LaunchStartingPoint(startInput.text);
        }
    }
    public void ManualLaunch()
    {
        OnMouseDown();
    }
}
