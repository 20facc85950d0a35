// The behaviour builder page, with the references its code reads: the mode toggle and the two
// palettes of node icons (decisions and outputs), the build window with its grid, the play button,
// the trash can, the file menu (save, load, new) with its file-name dialog, and the dialog the load
// page's behaviours tab opens for a saved behaviour.
using UnityEngine;
using UnityEngine.UI;
using static Prefab;

public static partial class MainScene
{
	static BehaviorBuilderPage BehaviorPage()
	{
		var page = Add<BehaviorBuilderPage>(root, "BehaviorPage", typeof(CanvasGroup));
		var go = page.gameObject;
		page.AnimationBuilderObj = pages.animBuilder.gameObject;
		page.tallPelrolix = RobotView(go, "TallRobot");
		page.shortPelrolix = RobotView(go, "ShortRobot");
		page.tallPelrolixG16 = RobotView(go, "TallRobotG16");
		page.shortPelrolixG16 = RobotView(go, "ShortRobotG16");
		// What the file menu locks while it is open: everything but the menu and its dialogs.
		var work = Add(go, "Workspace", typeof(CanvasGroup));

		// The mode toggle switches between the decision and the output palettes.
		page.modeSelector = Add<BBModeToggle>(work, "ModeToggle", typeof(CanvasGroup));
		var modeButton = page.modeSelector.modeButton = Add<BBModeButton>(page.modeSelector.gameObject, "ModeButton");
		modeButton.button = Button(modeButton.gameObject, "ModeSwitch", "Decisions / Outputs");
		modeButton.icon = modeButton.button.GetComponent<Image>();
		page.decisionMode = Add<DecisionsMode>(work, "Decisions");
		foreach (var type in new[] { "Timer", "Counter", "TimeOfDay", "ButtonTrigger", "Servo", "MeccabrainTrigger", "VoiceTrigger" })
			Icon(page.decisionMode.gameObject, type);
		page.outputMode = Add<OutputMode>(work, "Outputs");
		foreach (var type in new[] { "OutputServo", "OutputMotor", "OutputText", "LedServo", "Anim", "FileAudio" })
			Icon(page.outputMode.gameObject, type);
		page.triggersMode = Add<TriggersMode>(work, "Triggers");
		page.fileBehaviorMode = Add<FileBehaviorMode>(work, "FileMode");

		// The build window (buildBehavior) scrolls and zooms the grid of nodes, the build area.
		var window = Add<buildBehavior>(work, "BuildWindow", typeof(Image), typeof(ScrollRect), typeof(PinchZoom));
		window.tag = "BuildWindow";
		var area = Add<BuilderGridLayout>(window.gameObject, "BuildArea");
		area.tag = "BuildArea";
		var rect = (RectTransform)area.transform;
		rect.pivot = new Vector2(0f, 1f);
		rect.sizeDelta = new Vector2(2000f, 3200f);
		window.GetComponent<ScrollRect>().content = rect;
		window.GetComponent<PinchZoom>().buildArea = rect;
		window.buildArea = area;
		window.startObject = (GameObject)Resources.Load("BB_Nodes/Start");
		window.arrowLinePrefab = (GameObject)Resources.Load("BB_Nodes/Arrow");
		window.swipeArtPrefab = (GameObject)Resources.Load("BB_Nodes/SwipeArt");
		window.colorOrange = new Color(1f, 0.5f, 0f);
		window.timeLine = timeline;
		window.uiCam = Camera.main;
		window.humanoidMode = ((AnimationBuilderPage)pages.animBuilder).humanoidMode;
		// What playing shows: the mark on the running node, a text output's text, an on-screen
		// button, the time-of-day clock; the robot's feet an animation hides while it plays.
		window.CurrentComponent = (GameObject)Resources.Load("BB_Nodes/RunComponent");
		window.textDisplayPrefab = (GameObject)Resources.Load("BB_PopUps/TextDisplay");
		window.visualButtonPrefab = (GameObject)Resources.Load("BB_PopUps/VisualDisplayButton");
		window.timeOfDayPrefab = (GameObject)Resources.Load("BB_PopUps/TimeOfDayDisplay");
		// Offline, an animation node raises the practice robot's camera while it plays (other models: the window's).
		Set(window, "m_robotCamera", Add<Camera>(go, "RobotCamera"));
		Set(window, "m_robotFeet", new[] { Add(page.tallPelrolix, "Feet"), Add(page.shortPelrolix, "Feet"), Add(go, "DroneFeet"), Add(page.tallPelrolixG16, "Feet"), Add(page.shortPelrolixG16, "Feet") });
		var sfx = Add(work, "Sounds");
		window.dragStartSFX = Add<AudioSource>(sfx, "DragStart");
		window.dragEndSFX = Add<AudioSource>(sfx, "DragEnd");
		window.clickSFX = Add<AudioSource>(sfx, "Click");
		window.cutSFX = Add<AudioSource>(sfx, "Cut");
		window.behaviourPlayPanel = Add(work, "BehaviorPlaying");
		window.behaviourPlayPanel.SetActive(false);
		var offline = Add(work, "OfflinePlayback");
		Set(window, "m_offlineSkipButton", Button(offline, "Skip", "Skip"));
		Set(window, "m_offlineStopButton", Button(offline, "Stop", "Stop"));
		Set(window, "m_nodeBlockPanels", new GameObject[0]);
		var tooltip = Add(work, "Tooltip");
		Prefab.Text(tooltip, "Text", "Drag the start arrow's head onto a block to connect it");
		tooltip.SetActive(false);
		Set(window, "tooltip", tooltip);
		var warning = Add<ComboWarningText>(work, "ComboWarning");
		warning.arrow = Add<RectTransform>(warning.gameObject, "Arrow");
		warning.gameObject.SetActive(false);
		Set(window, "m_comboWarning", warning);
		Set(window, "modeToggleButton", page.modeSelector);

		// The play button (PlayPauseButton) runs the behaviour from the start.
		var play = window.playBtn = Add<PlayPauseButton>(work, "PlayPanel", typeof(CanvasGroup));
		play.isBehaviorBuilder = true;
		play.button = Button(play.gameObject, "PlayBehaviorButton", "Play");
		play.playIcon = Add<Image>(play.gameObject, "PlayIcon");
		play.pauseIcon = Add<Image>(play.gameObject, "PauseIcon");
		play.offlinePauseIcon = Add<Image>(play.gameObject, "OfflinePauseIcon");
		play.pauseIcon.gameObject.SetActive(false);
		play.offlinePauseIcon.gameObject.SetActive(false);

		// Dropping a node here deletes it.
		var trash = Add<DropMe>(work, "TrashCan", typeof(Image));
		trash.tag = "TrashCan";
		trash.containerImage = trash.GetComponent<Image>();

		// The help overlay's pages for this page and its palettes (ControllerFunctions), shown the
		// first time each is opened; the overlay hides the workspace meanwhile.
		var help = GameObject.Find("HelpersController").GetComponent<ControllerFunctions>();
		var helpPages = Add(go, "HelpPages");
		helpPages.SetActive(false);
		foreach (var section in new[] { "BehaviorBuilder", "DecisionMenu", "TimeTriggerMenu", "OutputMenu" })
		{
			var helpPage = Add(helpPages, section + "Help");
			Prefab.Text(helpPage, "Text", section);
			Set(help, section == "OutputMenu" ? "objectsOutputMenuHelp" : "objectsFor" + section + "Help", new[] { helpPage });
		}
		Set(help, "behaviorPanel", work);

		window.alertDialog = Alert(go);
		FileMenu(go, work.GetComponent<CanvasGroup>(), area.gameObject, window.alertDialog);
		BehaviorDialog();
		return page;
	}

	// A robot of one model, seen through its own camera (MeccCameraReference).
	static GameObject RobotView(GameObject page, string name)
	{
		var robot = Add(page, name);
		robot.AddComponent<MeccCameraReference>().meccCamera = Add<Camera>(robot, "Camera");
		return robot;
	}

	// A palette icon: dragging it onto the build window makes a node of its type.
	static void Icon(GameObject palette, string type)
	{
		var icon = Add<DragMe>(palette, type + "Icon", typeof(Image));
		icon.m_Tag = type;
		((RectTransform)icon.transform).sizeDelta = new Vector2(100f, 100f);
	}

	// The file menu (SaveBehaviorButton): its button opens the menu; Save asks for a file name
	// (SetFileNameDialog), Load opens the load page's behaviours, New clears the build area.
	static void FileMenu(GameObject page, CanvasGroup work, GameObject area, AlertDialog alert)
	{
		var file = Add<SaveBehaviorButton>(page, "FileMenu", typeof(CanvasGroup));
		file.parentCanvas = work;
		file.buildArea = area;
		file.alertDialog = alert;
		file.triggerButton = Button(file.gameObject, "FileMenuButton", "File");
		var panel = Add<ModalDialog>(file.gameObject, "FilePanel", typeof(CanvasGroup));
		file.buttonPanel = panel;
		file.saveButton = Button(panel.gameObject, "SaveBehavior", "Save");
		file.loadButton = Button(panel.gameObject, "LoadBehavior", "Load");
		file.newButton = Button(panel.gameObject, "NewBehavior", "New");
		file.cancel = Button(panel.gameObject, "CloseFileMenu", "Close");

		var name = Add<SetFileNameDialog>(page, "FileNameDialog", typeof(CanvasGroup));
		name.input = Add<InputField>(name.gameObject, "FileName");
		name.save = Button(name.gameObject, "SaveFile", "Save");
		name.cancel = Button(name.gameObject, "CancelSave", "Cancel");
		name.saveAndNew = Button(name.gameObject, "SaveAndNew", "Save and new");
		name.gameObject.SetActive(false);
		file.setFileNameDialog = name;
	}

	// The dialog the load page's behaviours tab opens for a saved behaviour: play, edit, delete.
	static void BehaviorDialog()
	{
		var load = (FileManager)pages.loadPage;
		var dialog = Add<BehaviorSelectedDialog>(load.gameObject, "BehaviorDialog", typeof(CanvasGroup));
		dialog.label = Add<Text>(dialog.gameObject, "Title");
		dialog.playButton = Button(dialog.gameObject, "PlayBehavior", "Play");
		dialog.editButton = Button(dialog.gameObject, "EditBehavior", "Edit");
		dialog.deleteButton = Button(dialog.gameObject, "DeleteBehavior", "Delete");
		dialog.cancelButton = Button(dialog.gameObject, "CancelBehavior", "Cancel");
		dialog.gameObject.SetActive(false);
		load.selectedBehaviorDialog = dialog;
	}
}
