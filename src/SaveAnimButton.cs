/*
 * File menu for the animation timeline. The trigger button slides out a button panel and locks the
 * parent canvas, and save, load, new and cancel act on the TimelineManager. Saving goes through a
 * SetFileNameDialog whose dialogSuccess calls SaveFile with the chosen name. The timeline's reset
 * event is tied to clearing the remembered file name: hooked here, unhooked in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SaveAnimButton : ModalDialog
{
	public Button triggerButton;
	public Button cancel;
	public Button saveButton;
	public Button loadButton;
	public Button newButton;

	public TimelineManager timeline;
	public PanelWrapper buttonPanel;
	public AlertDialog alertDialog;
	public SetFileNameDialog setFileNameDialog;

	protected override void InitializePanel() {
		triggerButton.onClick.AddListener(SlideOutTriggered);
		cancel.onClick.AddListener(ClickCancel);
		saveButton.onClick.AddListener(ClickSave);
		loadButton.onClick.AddListener(ClickLoad);
		newButton.onClick.AddListener(ClickNew);

		// The panel starts hidden until SlideOutTriggered shows it.
		buttonPanel.Show(false);

		base.InitializePanel();

		timeline.onResetTimeline += setFileNameDialog.ClearName;
	}

	void OnDestroy() {
		timeline.onResetTimeline -= setFileNameDialog.ClearName;
	}


	void ClickCancel () {
		SwrveManager.Instance.SendEvent("Rag Doll|File|Close|Close");
		buttonPanel.Show(false);
		parentCanvas.interactable = true;
	}

	void SlideOutTriggered() {
		// Save is offered only when the timeline has content, e.g. AnimationLength 0 leaves the
		// save button disabled.
		saveButton.interactable = timeline.AnimationLength > 0;
		buttonPanel.Show(true);
		parentCanvas.interactable = false;

		if(TutorialManager.ACTIVE) {
			TutorialManager.instance.ProgressToNext(name);
		}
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
		AnimationData ad = timeline.GetAnimationData();

		float[] data = timeline.GetAudioData();
		// Sound is written only after the animation write succeeds and only when GetAudioData
		// returned data; Saved records the name on the timeline first.
		if(FileHelper.instance.WriteAnimation(selected, ad)) {
			timeline.Saved(selected);

			if(data != null)
				FileHelper.instance.WriteSound(selected, data);

			UnityEngine.Debug.Log("saved " + selected);
			SwrveManager.Instance.SendEvent("Saved Files|Save", new System.Collections.Generic.Dictionary<string, string>() {
				{ "Mode", "RagDoll" }
			});
		} else {
			UnityEngine.Debug.Log("fail saved");
		}
	}

	void ClickSave() {
		Debug.Log("Save");

		setFileNameDialog.parentCanvas = buttonPanel.GetComponent<CanvasGroup>();
		setFileNameDialog.alertDialog = alertDialog;
		// SaveFile runs when the name dialog fires, and returns early when that result is false.
		setFileNameDialog.dialogSuccess.AddListener(SaveFile);
		setFileNameDialog.Default = timeline.FileName;
		setFileNameDialog.Extension = ".anim";
		setFileNameDialog.Show(true);

		if(TutorialManager.ACTIVE) {
			TutorialManager.instance.ProgressToNext("Save");
		}

		SwrveManager.Instance.SendEvent("Rag Doll|File|Save|Save");
	}

	void ClickNew() {
		Debug.Log("New");

		if(timeline.Modified) {
			// With unsaved changes, New waits for the alert's answer and resets only on yes; the
			// analytics event below is sent only on the path without changes.
			alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_LOSEANIMCHANGES"), PageManagerSingleton.Instance.RootCanvas, false, delegate(bool x) {
				if(x) {
					ClickCancel();
					timeline.Reset();
				}
			});
			return;
		}

		ClickCancel();
		setFileNameDialog.ClearName();
		timeline.Reset();

		SwrveManager.Instance.SendEvent("Rag Doll|File|New|New");
	}
	
	void ClickLoad() {
		Debug.Log("Load");
		ClickCancel();
		// The timeline is reset before the load page opens, with no check for unsaved changes.
		timeline.Reset();
		PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_ANIMS);

		SwrveManager.Instance.SendEvent("Rag Doll|File|Load|Load");
	}

	public void HideMenu() {
		ClickCancel();
	}
}
