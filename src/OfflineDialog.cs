using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Offline dialog.
/// </summary>
public class OfflineDialog : ModalDialog
{
	/// <summary>
	/// The G16 robot button.
	/// </summary>
	public Button tallRobotG16;

	/// <summary>
	/// The G16 robot button.
	/// </summary>
	public Button shortRobotG16;

	/// <summary>
	/// The tall robot button.
	/// </summary>
	public Button tallRobot;

	/// <summary>
	/// The short robot button.
	/// </summary>
	public Button shortRobot;

	/// <summary>
	/// The close button.
	/// </summary>
	public Button closeButton;

	/// <summary>
	/// Initializes the panel.
	/// </summary>
	protected override void InitializePanel () {
		// A fresh dispatcher replaces the one built at field initialisation before the base setup
		// and button wiring run.
		dialogSuccess = new EventDispatcher<bool, object>();

		base.InitializePanel ();

		tallRobot.onClick.AddListener (ClickTallRobot);
		tallRobotG16.onClick.AddListener (ClickTallRobotG16);
		shortRobot.onClick.AddListener (ClickShortRobot);
		shortRobotG16.onClick.AddListener (ClickShortRobotG16);
		closeButton.onClick.AddListener (ClickCloseButton);
	}

	/// <summary>
	/// Clicks the close button.
	/// </summary>
	void ClickCloseButton() {
		// Every button fires dialogSuccess once, then clears its listeners, so each caller must
		// re-subscribe before the next showing.
		dialogSuccess.FireEvent (false, null);
		dialogSuccess.ClearListeners ();
		Show (false);
	}

	/// <summary>
	/// Sends the analytics data for robot selection.
	/// </summary>
	/// <param name="type">Robot type.</param>
	void SendRobotAnalytic(string type) {
		// The Type value comes from the caller, for example "G16 Tall".
		SwrveManager.Instance.SendEvent ("Rag Doll|Offline|PelrolixSelect|Select", new Dictionary<string, string>() {
			{ "Type", type }
		});
	}

	/// <summary>
	/// Clicks the tall robot.
	/// </summary>
	void ClickTallRobot () {
		// Only the G15 buttons make this call, and they make it only when the tutorial is not
		// active; the G16 buttons never touch the tutorial.
		if(!TutorialManager.ACTIVE) {
			TutorialManager.instance.StopTutorial();
		}

		// The selected model goes out as the event result object, with success set to true.
		dialogSuccess.FireEvent (true, PelrolixConfig.MODEL.TALL);
		dialogSuccess.ClearListeners ();
		SendRobotAnalytic("G15 Tall");
		Show (false);
	}

	/// <summary>
	/// Clicks the tall robot.
	/// </summary>
	void ClickTallRobotG16 () {
		dialogSuccess.FireEvent (true, PelrolixConfig.MODEL.TALLG16);
		dialogSuccess.ClearListeners ();
		SendRobotAnalytic("G16 Tall");
		Show (false);
	}

	/// <summary>
	/// Clicks the short robot.
	/// </summary>
	void ClickShortRobot () {
		if(!TutorialManager.ACTIVE) {
			TutorialManager.instance.StopTutorial();
		}

		dialogSuccess.FireEvent (true, PelrolixConfig.MODEL.SHORT);
		dialogSuccess.ClearListeners ();
		SendRobotAnalytic("G15 Small");
		Show (false);
	}

	/// <summary>
	/// Clicks the short robot.
	/// </summary>
	void ClickShortRobotG16 () {
		dialogSuccess.FireEvent (true, PelrolixConfig.MODEL.SHORTG16);
		dialogSuccess.ClearListeners ();
		SendRobotAnalytic("G16 Small");
		Show (false);
	}
}
