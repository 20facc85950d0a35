/*
 * Offers cancel, delete, play and edit for one selected behavior file. InitializePanel wires
 * whichever buttons are assigned and publishes the static instance. Init must then supply the
 * file, alert dialog and timeline before the dialog is used. Delete asks first through the shared
 * AlertDialog, and so do play and edit when the open behavior has unsaved changes; each acts only
 * on a true answer. AlertResult then closes this dialog, opens the behavior page if needed and
 * loads the file into the builder.
 */
using UnityEngine;
using UnityEngine.UI;

public class BehaviorSelectedDialog : ModalDialog
{
	public static BehaviorSelectedDialog   instance;
	public Text                            label;
	public Button                          cancelButton;
	public Button                          deleteButton;
	public Button                          playButton;
	public Button                          editButton;

	[HideInInspector]
	public TimelineManager                 timeline;
	[HideInInspector]
	public AlertDialog                     alertDialog;
	[HideInInspector]
	public FileButton                      selectedFile;

	protected override void InitializePanel () {
		if (cancelButton != null)
			cancelButton.onClick.AddListener (ClickCancel);
		if (deleteButton != null)
			deleteButton.onClick.AddListener (ClickDelete);
		if (playButton != null)
			playButton.onClick.AddListener (ClickPlay);
		if (editButton != null)
			editButton.onClick.AddListener (ClickEdit);
		base.InitializePanel ();

		instance = this;
	}

	public void Init (FileButton selected, AlertDialog alert, TimelineManager tline) {
		selectedFile = selected;
		alertDialog = alert;
		timeline = tline;
		label.text = selected.FileName;
	}

	void ClickCancel () {
		Show (false);
	}

	void ClickDelete () {
		// Passing false for setCanvas leaves the alert's parentCanvas unset.
		alertDialog.ShowMessage (I2.Loc.LocalizationManager.GetTermTranslation("ALERT_DELETECONFIRM"), PageManagerSingleton.Instance.RootCanvas, false, (x) => {
			if (!x) return;

			selectedFile.Delete ();
			Show (false);
		});
	}

	void AlertResult (bool x) {
		// A false answer leaves everything as it was.
		if (!x) return;

		Show (false);
		Interactable = false;
		Active = false;
		if (PageManagerSingleton.Instance.CurrentPage != PageManagerSingleton.PAGE.BEHAVIOR)
			PageManagerSingleton.Instance.OpenPage (PageManagerSingleton.PAGE.BEHAVIOR);
        if (buildBehavior.instance != null)
        {
            // Loading happens after the page switch, and only when a builder instance exists.
            buildBehavior.instance.Deserialize(selectedFile.FilePath);
        }
	}

	public void ClickPlay () {
        if (buildBehavior.instance != null && buildBehavior.instance.Modified)
        {
            alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_LOADCONFIRM"), PageManagerSingleton.Instance.RootCanvas, false, (x) => {
                AlertResult(x);
                // Playback starts only after AlertResult has loaded the file.
                if (x)
                {
                    buildBehavior.instance.PlayTrigger();
                }
            });
        }
        else
        {
            // With nothing unsaved, the file loads and plays without asking.
            AlertResult(true);
            buildBehavior.instance.PlayTrigger();
        }

	}

	void ClickEdit () {
        if (buildBehavior.instance != null && buildBehavior.instance.Modified)
        {
            alertDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ALERT_LOADCONFIRM"), PageManagerSingleton.Instance.RootCanvas, false, AlertResult);
        }
        else
        {
            AlertResult(true);
        }
    }
}
