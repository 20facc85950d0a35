/*
 * File menu for the behavior builder, working on the buildBehavior singleton. The slide-out panel
 * offers save, load and new. Saving goes through a SetFileNameDialog with a .bbfile extension, and
 * SaveFile serializes the behavior under the chosen name, then closes the menu. New and load ask
 * for confirmation through the alert dialog when the behavior has unsaved changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SaveBehaviorButton : ModalDialog
{
	public Button triggerButton;
	public Button cancel;
	public Button saveButton;
	public Button loadButton;
	public Button newButton;

	public GameObject buildArea;
	public PanelWrapper buttonPanel;
	public AlertDialog alertDialog;
	public SetFileNameDialog setFileNameDialog;

	protected override void InitializePanel() {
		triggerButton.onClick.AddListener(SlideOutTriggered);
		cancel.onClick.AddListener(ClickCancelButton);
		saveButton.onClick.AddListener(ClickSave);
		loadButton.onClick.AddListener(ClickLoad);
		newButton.onClick.AddListener(ClickNew);
		buttonPanel.Show(false);

		base.InitializePanel();

		// Lets the name dialog start a fresh behavior through the same confirmation path as the
		// New button.
		setFileNameDialog.onNew += ClickNew;
	}

	void ClickCancelButton() {
		SwrveManager.Instance.SendEvent("Behavior Builder|File|Close|Close");
		ClickCancel();
	}

	void ClickCancel () {
		buttonPanel.Show(false);
		parentCanvas.interactable = true;
	}

	void SlideOutTriggered() {

		// When the builder disallows an editor panel, the menu does not open at all.
		if(!buildBehavior.canCreateEditorPanel) {
			return;
		}

		// Save needs unsaved changes and more than one child under the build area, e.g. a single
		// child leaves it disabled.
		saveButton.interactable = buildBehavior.instance.Modified && (buildArea.transform.childCount > 1);
		buttonPanel.Show(true);
		parentCanvas.interactable = false;
		// The button panel's ModalDialog block is doubled in scale, and since -400 is subtracted
		// on y, it is raised by 400 units.
		buttonPanel.GetComponent<ModalDialog>().GetBlock().transform.localScale = new Vector3(2f, 2f, 2f);
		buttonPanel.GetComponent<ModalDialog>().GetBlock().transform.localPosition -= new Vector3(0f, -400f, 0f);
	}

	/// <summary>
	/// To be overwritten, placeholder for converting child class result
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	/// <param name="result">Result.</param>
	virtual protected void SaveFile(bool success, object result) {

		if(!success) {
			return;
		}

		string selected = (string)result;
		buildBehavior.instance.Serialize(selected);

		ClickCancel();
	}
	
	void ClickSave() {
		setFileNameDialog.parentCanvas = buttonPanel.GetComponent<CanvasGroup>();
		setFileNameDialog.alertDialog = alertDialog;
		setFileNameDialog.dialogSuccess.AddListener(SaveFile);
		setFileNameDialog.Default = string.Empty;
		setFileNameDialog.Extension = ".bbfile";
		setFileNameDialog.Show(true);

		SwrveManager.Instance.SendEvent("Behavior Builder|File|Save|Save");
	}

	void ClickNew() {
		if(buildBehavior.instance.Modified) {
			// Either answer closes the menu; only yes replaces the behavior, and this branch
			// leaves the file name as is.
			alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_LOSEBEHAVIORCHANGES"), parentCanvas, true, delegate(bool x) {
				if(x) {
					ClickCancel();
					buildBehavior.instance.CreateNewBehavior();

 				} else {
					ClickCancel();
				}

			});
		} else {
			ClickCancel();
			buildBehavior.instance.CreateNewBehavior();
			setFileNameDialog.ClearName();
		}

		SwrveManager.Instance.SendEvent("Behavior Builder|File|New|New");
	}

	void ClickLoad() {
		if(buildBehavior.instance.Modified) {
			alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_LOSEBEHAVIORCHANGES"), parentCanvas, true, delegate(bool x) {
				if(x) {
					ClickCancel();
					BehaviorLoadDialogOpen();
				} else {
					ClickCancel();
				}
			});
		} else {
			ClickCancel();
			BehaviorLoadDialogOpen();
		}

	}

	private void BehaviorLoadDialogOpen() {
		SwrveManager.Instance.SendEvent("Behavior Builder|File|Load|Load");
		PageManagerSingleton.Instance.OpenPageWithoutClosing(PageManagerSingleton.PAGE.LOAD_BEHAVIOURS);
	}
}
