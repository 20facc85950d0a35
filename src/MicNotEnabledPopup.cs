using UnityEngine;
using UnityEngine.UI;

public class MicNotEnabledPopup : ModalDialog {

	public Button save;			// The button to accept options dialog
	public Button cancel;		// The button to cancel options dialog

	void Start(){
		save.onClick.AddListener(ClickSettings);
		cancel.onClick.AddListener(ClickCancel);
	}

	/// <summary>
	/// Both buttons report false, then clear the listeners, so a later showing of the dialog starts
	/// with no leftover subscribers.
	/// </summary>
	private void ClickSettings(){
		Debug.Log("GOING TO SETTINGS!!!!!!!!!");
		dialogSuccess.FireEvent(false);
		dialogSuccess.ClearListeners();
		Show(false);
	}

	private void ClickCancel(){
		dialogSuccess.FireEvent(false);
		dialogSuccess.ClearListeners();
		Show(false);
	}

}
