/*
 * Action sheet for a chosen animation file. Init stores the file button, alert dialog and timeline
 * and sets the label; the buttons delete, play or edit that file. Play and edit both go through
 * AlertResult. It hides the sheet, reads the animation and checks it against the robot connection.
 * If compatible, it opens the animate page unless the behavior page is current, then loads the
 * data and any saved sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedAnimationDialog : ModalDialog
{

	public static SelectedAnimationDialog instance;
	public Text label;
	public Button cancelButton;
	public Button deleteButton;
	public Button playButton;
	public Button editButton;

	[HideInInspector]
	public TimelineManager timeline;
	[HideInInspector]
	public AlertDialog alertDialog;
	[HideInInspector]
	public FileButton selectedFile;

	/// <summary>
	/// Set by AlertResult so ClickPlay can tell whether the load succeeded before starting
	/// playback.
	/// </summary>
	private bool lastLoadOk;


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
		if(editButton != null) {
			editButton.onClick.AddListener(ClickEdit);
		}
		
		base.InitializePanel();
		
		instance = this;
	}
	
	public void Init(FileButton selected, AlertDialog alert, TimelineManager tline)   {
		selectedFile = selected;
		alertDialog = alert;
		timeline = tline;

		label.text = selected.FileName;
	}

	void ClickCancel() {
		Show(false);
	}

	void ClickDelete () {
		Debug.LogWarning ("ClickDelete");
					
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
		
		AnimationData ad = FileHelper.instance.ReadAnimation(selectedFile.FilePath);
		bool ok = AnimationData.isCompatible (timeline.SC.BLE, ad);
		lastLoadOk = ok;
		
		if (ok) {
			if(PageManagerSingleton.Instance.CurrentPage != PageManagerSingleton.PAGE.BEHAVIOR) {
				PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.ANIMATE);
			}
			timeline.SetAnimationData(selectedFile.FileName, ad);
			if(FileHelper.instance.SoundFileExists(selectedFile.FileName)) {
				float[] data = FileHelper.instance.ReadSavedSound(selectedFile.FileName);
				// The saved sound is copied into the shared static sample buffer from index 0, so
				// that buffer must hold at least data.Length samples.
				System.Array.Copy(data, 0, TimelineManager.samples, 0, data.Length);
				timeline.Audio = true;
			}
		}
		else {
			alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_INCOMPATIBLEROBOT"), PageManagerSingleton.Instance.RootCanvas, false, delegate (bool w) {
			}, null, true);
			
		}
	}

	public void ClickPlay() {
		Debug.LogWarning ("ClickPlay");

		// Confirmation is asked only when the timeline has unsaved changes and the behavior page
		// is not current; otherwise the file loads straight away.
		if(timeline.Modified && PageManagerSingleton.Instance.CurrentPage != PageManagerSingleton.PAGE.BEHAVIOR) {
			alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_LOADCONFIRM"), PageManagerSingleton.Instance.RootCanvas, false, delegate (bool x) {
				AlertResult(x);
				// Playback starts only after a confirmed, compatible load; lastLoadOk is read
				// after AlertResult has set it.
				if(x && lastLoadOk) {
					timeline.PlayPause(true);
					timeline.playPause.Play();
				}
			});

		}
		else { 
			AlertResult(true);
			if(lastLoadOk) {
				timeline.PlayPause(true);
				timeline.playPause.Play();
			}
		}
	}

	void ClickEdit () {
		Debug.LogWarning ("ClickEdit");
				
		if(timeline.Modified) {
			alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_LOADCONFIRM"), PageManagerSingleton.Instance.RootCanvas, false, AlertResult);
		}
		else {
			AlertResult(true);
		}

	}

}
