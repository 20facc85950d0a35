/*
 * Shows a confirmation popup by cloning the scene's template dialog under a canvas, localizing the
 * message and wiring the caller's callback to dialogSuccess. The template keeps its newest clone
 * in alert, which Dismiss uses. Each clone wires its own buttons in Start. OK or Cancel then fires
 * dialogSuccess with true or false and clears the listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlertDialog : ModalDialog {
	public Text label;
	public Button okay;
	public Button cancel;

    AlertDialog alert;
    
    public string Message {
		get { return label.text; }
		set {
            print ("message " + Message);
            string txt = I2.Loc.ScriptLocalization.Get(value);
            // An empty translation means no term was found, so the raw value is shown instead.
            label.text = (txt.Length > 0) ? txt : value;
		}
	}

	public void ShowMessage (string message, Action<bool> confirm, Func<string, string> localizeModifier = null, bool oneButton = false) {
		ShowMessage (message, PageManagerSingleton.Instance.RootCanvas, true, confirm, localizeModifier, oneButton);
	}

	public void ShowMessage (string message, CanvasGroup parent, bool setCanvas, Action<bool> confirm, Func<string, string> localizeModifier = null, bool oneButton = false) {
		// The work is done on a copy, so the template stays untouched; alert is replaced on every
		// call.
		GameObject p = Instantiate (gameObject);
		p.transform.SetParent (parent.transform, false);
		p.transform.SetAsLastSibling ();
		alert = p.GetComponent<AlertDialog> ();
        string txt = I2.Loc.ScriptLocalization.Get(message);
        if (!string.IsNullOrEmpty(txt))
        {
            message = txt;
        }
        if (localizeModifier != null) {
			message = localizeModifier (message);
		}
		alert.dialogSuccess.AddListener ((x, y) => {
			confirm ((x));
		});
		alert.Message = message;
		alert.parentCanvas = setCanvas ? parent : null;
		alert.Show (true);

        // Single-button layout hides Cancel and moves OK to local x 0.
        if (oneButton) {
            alert.cancel.gameObject.SetActive(false);
            Vector3 npos = alert.okay.transform.localPosition;
            npos.x = 0;
            alert.okay.transform.localPosition = npos;
        }
    }

	void OnDisable () {
		// Only a dialog that is still interactable is hidden and disabled here, and Disable also
		// destroys the clone.
		if (Interactable) {
			Show (false);
			Disable ();
		}
	}

	protected override void Disable () {
		base.Disable ();

		Destroy (gameObject);
	}

    protected void Start () { 
		okay.onClick.AddListener (ClickOK);
		if (null != cancel)
			cancel.onClick.AddListener (ClickCancel);
	}

	void ClickOK () {
		dialogSuccess.FireEvent (true);
		// Clearing after firing drops the caller's callback, so a later event cannot reach it
		// again.
		dialogSuccess.ClearListeners ();
		Show (false);
	}

	void ClickCancel () {
		dialogSuccess.FireEvent (false);
		dialogSuccess.ClearListeners ();
		Show (false);
	}

	public void Dismiss () {
		if (null != alert && null != alert.cancel)
			alert.cancel.onClick.Invoke();
	}
}
