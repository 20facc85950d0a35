/*
 * Action sheet for a file entry held on the robot. Its FilePath is parsed as a slot number, and
 * delete, play and rename send that slot to the BLE object of the button's file manager. Renaming
 * rejects a name already used by an entry of the same type and shows the invalid-name alert.
 * Otherwise it hides the sheet and sends the new name, followed by an info request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;



public class SelectedLimDialog : ModalDialog
{
	public Text label;
	public Button cancelButton;
	public Button deleteButton;
	public Button playButton;
	public Button createButton;

	[SerializeField] private InputField renameField;
	[SerializeField] private AlertDialog invalidDialog;

    [HideInInspector]
	public TimelineManager timeline;
	[HideInInspector]
	public AlertDialog alertDialog;
	[HideInInspector]
	public FileButton selectedFile;
		
	protected override void InitializePanel() {

		if(cancelButton != null) {
			cancelButton.onClick.AddListener(ClickCancel);
		}
		if(deleteButton != null) {
			deleteButton.onClick.AddListener(ClickDelete);
		}
		if(playButton != null) {
			playButton.onClick.AddListener(ClickPlay);
		}
		if(createButton != null) {
			createButton.onClick.AddListener(ClickCreate);
		}
		
		base.InitializePanel();
	}

	public void Init (FileButton selected, AlertDialog alert, TimelineManager tline)   {
		Debug.Log ("Initting LimDialog to name:  " + selected.FileName);

		selectedFile = selected;
		alertDialog = alert;
		timeline = tline;
		
		renameField.text = selected.FileName;

	}
		
	void ClickCancel() {
		Show(false);
	}


	void ClickDelete () {
		Debug.Log("ClickDeleteLim");

		alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_DELETECONFIRM"), PageManagerSingleton.Instance.RootCanvas, false, delegate (bool x) {
			if(!x) {
				return;
			}
			
			Debug.Log("deleting: LIM " + selectedFile.FileName);
			// FilePath holds a decimal slot number, e.g. "3" gives byte 3; values over 255 wrap
			// when cast, so 300 becomes 44.
			byte position = (byte)System.Convert.ToInt32(selectedFile.FilePath);
			selectedFile.fileManager.BLE.deleteLIM(position);
			selectedFile.Delete();
			Show(false);
			
		});
	}


	void ClickPlay () {
		byte position = (byte)System.Convert.ToInt32(selectedFile.FilePath);
		// Write and update states on the BLE instance are switched off before the play command is
		// sent.
		BluetoothLE.instance.setWriteState(false);
		BluetoothLE.instance.setUpdateState(false);
		selectedFile.fileManager.BLE.playLIM(position);
		Debug.Log("ClickPlayLim: " + selectedFile.FilePath);
		Show(false);
	}

	void ClickCreate () {
		Debug.LogWarning("ClickCreateLim: " + selectedFile.FilePath);
		
	}
	
	public void RenameLIM() {
		Debug.Log ("RENAME");
		List<string> nameList = selectedFile.fileManager.GetAllFileButtonNamesInType (selectedFile.type);
		// Exact, case-sensitive match against every name the file manager returns for this file's
		// type.
		if (nameList.Contains (renameField.text)) {
			Debug.Log ("Contains name: " + renameField.text);

			invalidDialog.ShowMessage ("A file with that name already exists.", ClosedRename);
			return;
		} else {
			Debug.Log("Change name to: " + renameField.text);
			Show(false);
			ChangeLIMName();
		}

	}
	
	private void ClosedRename (bool closed) {
		
	}
	
	void ChangeLIMName() {
		byte position = (byte)System.Convert.ToInt32(selectedFile.FilePath);

		selectedFile.fileManager.BLE.changeLIMName(position, renameField.text);
		// Info for the same slot is requested right after the rename command.
		selectedFile.fileManager.BLE.getLIMInfo(position);
	}

	void OnDisable () {
		// Disabling the sheet dismisses any open alert and runs the base Disable, which also
		// destroys the block.
		alertDialog.Dismiss();
		base.Disable();
	}

	public void ClearInputAndOpenKeyboard() {
		renameField.text = string.Empty;
		renameField.Select();
		renameField.ActivateInputField();
	}
}
