/*
 * A confirmation dialog that pauses the tutorial whenever it is enabled. Connect fires true and
 * cancel fires false; each then clears the listeners and hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectToDroneMeccDialog : ModalDialog {

    void OnEnable()
    {
        TutorialManager.instance.Pause();
    }
    public void ConnectToMecc () {
		dialogSuccess.FireEvent (true);
		dialogSuccess.ClearListeners ();
		Show (false);
	}

	public void Cancel () {
		dialogSuccess.FireEvent (false);
		dialogSuccess.ClearListeners ();
		Show (false);
	}
}
