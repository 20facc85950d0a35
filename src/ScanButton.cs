/*
 * Wraps a Button, forwarding its interactable and active state. AddListener finds the Button on
 * this object when it is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScanButton : MonoBehaviour
{
    public Button button;

    public bool Interactable
    {
        get { return button.interactable; }
        set 
        { 
            if(button != null)
            {
                button.interactable = value; 
            }
        }
    }

    public bool Active
    {
        get { return gameObject.activeInHierarchy; }
        set { gameObject.SetActive(value); }
    }

    public void AddListener(UnityAction callback)
    {
        if(button == null)
        {
            button = GetComponent<Button>();
        }
        // Clearing the existing listeners first means each call leaves exactly one click callback.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(callback);
    }
}
