/*
 * Action sheet for a chosen voice file, with delete and load buttons. Loading hides the sheet. If
 * a voice editor clone exists in the scene, it passes that clone the file name and path through
 * CloseLoad and opens the behavior page. Otherwise it opens the animate page unless the behavior
 * page is current.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedVoiceDialog : ModalDialog
{
	
	public static SelectedVoiceDialog instance;
	public Text label;
	public Button cancelButton;
	public Button deleteButton;
	public Button loadButton;
	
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
		if(loadButton != null) {
			loadButton.onClick.AddListener(ClickLoad);
		}
		
		base.InitializePanel();
		
		instance = this;
	}
	
	public void Init (FileButton selected, AlertDialog alert)   {
		selectedFile = selected;
		alertDialog = alert;

		label.text = selected.FileName;

	}

	void ClickCancel() {
		Show(false);
	}

	void ClickDelete () {
		Debug.LogWarning ("ClickDelete");

		// Deletion waits for the alert's yes; a no leaves the sheet open.
		alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_DELETECONFIRM"), PageManagerSingleton.Instance.RootCanvas, false, delegate (bool x) {
			if(!x) {
				return;
			}
			
			Debug.Log("deleting: " + selectedFile.FileName);
			selectedFile.Delete();		
			Show(false);
			
		});
	}

	void AlertResult(bool x) {
		if(!x) {
			return;
		}
		
		Show (false);
		Interactable = false;
		Active = false;

		// Looked up by the instantiated object's name, so a clone under another name is not found
		// and the fallback branch runs.
		GameObject voiceEdit = GameObject.Find ("VoiceEditor(Clone)") as GameObject;
		print (voiceEdit);
		if(voiceEdit != null) {
			VoiceEditor edit = voiceEdit.GetComponent<VoiceEditor>();
			edit.CloseLoad(selectedFile.FileName, selectedFile.FilePath);
			PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.BEHAVIOR);
		}
		else if(PageManagerSingleton.Instance.CurrentPage != PageManagerSingleton.PAGE.BEHAVIOR) {
				PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.ANIMATE);
		}
	}
	
	public void ClickLoad() {
		print ("load clicked?");
		AlertResult (true);
	}
}
