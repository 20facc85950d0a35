// The scan page, the load page and the debug console, with the references their code reads.
using UnityEngine;
using UnityEngine.UI;
using static Prefab;

public static partial class MainScene
{
	/// <summary>
	/// Reads ble, both script controls, errors and pages.modeButtons, so it needs Managers and
	/// ModeButtons first. Copies of the templates under the hidden Templates object are made from
	/// the objects stored below.
	/// </summary>
	static ScanManager ScanPage()
	{
		var scan = Add<ScanManager>(root, "ScanningPage", typeof(CanvasGroup), typeof(Animator));
		var page = scan.gameObject;
		var templates = Hidden(page, "Templates");
		scan.BLE = ble;
		scan.largeSC = largeSC;
		scan.smallSC = smallSC;
		scan.modeButtons = pages.modeButtons;
		scan.panelAnimator = page.GetComponent<Animator>();
		// The slide-in clip's events make the page usable again once it is shown.
		scan.panelAnimator.AddEvent(PanelWrapper.IS_HIDDEN, false, 0.5f, "Restore");
		scan.panelAnimator.AddEvent(PanelWrapper.IS_HIDDEN, false, 0.5f, "MakeInteractable");
		// The ScanButton sits on the same object as the Button, and its button field points back
		// to that Button.
		scan.scanButton = Button(page, "ScanButton", "Scan").gameObject.AddComponent<ScanButton>();
		scan.scanButton.button = scan.scanButton.GetComponent<Button>();
		// Made without a label, so that it can take two texts of its own: the connect label and
		// the robot's name. It starts hidden.
		scan.connectButton = Button(page, "ConnectButton").gameObject.AddComponent<ConnectButton>();
		scan.connectButton.button = scan.connectButton.GetComponent<Button>();
		scan.connectButton.connectLabel = Prefab.Text(scan.connectButton.gameObject, "ConnectLabel", "Connect");
		scan.connectButton.meccaLabel = Add<Text>(scan.connectButton.gameObject, "RobotLabel");
		scan.connectButton.gameObject.SetActive(false);
		scan.disconnectButton = Hidden(page, "DisconnectButton");
		scan.buttonGlint = Add(page, "Glint", typeof(Image));
		scan.cascade = Add<LEDCascade>(page, "Cascade");
		// Five LEDs, LED0 to LED4, all inactive at the start.
		scan.cascade.leds = new Image[5];
		for (int i = 0; i < scan.cascade.leds.Length; i++)
		{
			scan.cascade.leds[i] = Add<Image>(scan.cascade.gameObject, "LED" + i);
			scan.cascade.leds[i].gameObject.SetActive(false);
		}
		scan.meccaList = Add<PanelWrapper>(page, "MeccaList", typeof(CanvasGroup));
		// The child List arranges its children in a grid. The list itself starts hidden.
		Add(scan.meccaList.gameObject, "List", typeof(GridLayoutGroup));
		scan.meccaList.gameObject.SetActive(false);
		// The template for one robot in the list. It is active itself, under the inactive
		// Templates object.
		var mecca = Button(templates, "MeccaSelector").gameObject.AddComponent<MeccaSelectButton>();
		mecca.label = Add<Text>(mecca.gameObject, "Label");
		scan.meccaButtonPrefab = mecca.gameObject;
		scan.statusGroup = StatusGroup(page);
		scan.alertDialog = Alert(page);
		scan.appVersion = AppVersion(page, scan);
		scan.serverConnecting = Hidden(page, "ServerConnecting");
		scan.tutorialOfflineButton = Hidden(page, "OfflineButton");
		var drone = Add<ConnectToDroneMeccDialog>(page, "DroneWarning", typeof(CanvasGroup));
		// Each button calls one method on the dialog by name through a persistent listener:
		// ConnectToMecc or Cancel.
		Button(drone.gameObject, "ConnectAnyway", "Connect").onClick.AddPersistentListener(drone, "ConnectToMecc");
		Button(drone.gameObject, "CancelDrone", "Cancel").onClick.AddPersistentListener(drone, "Cancel");
		drone.gameObject.SetActive(false);
		Set(scan, "droneWarningDialog", drone);
		// Practice without a robot: the dialog's robots and its close button.
		var offline = Add<OfflineDialog>(page, "OfflineDialog", typeof(CanvasGroup));
		offline.tallRobot = Button(offline.gameObject, "PracticeTall", "Tall robot");
		offline.shortRobot = Button(offline.gameObject, "PracticeShort", "Short robot");
		offline.tallRobotG16 = Button(offline.gameObject, "PracticeTallG16", "Tall robot G16");
		offline.shortRobotG16 = Button(offline.gameObject, "PracticeShortG16", "Short robot G16");
		offline.closeButton = Button(offline.gameObject, "ClosePractice", "Close");
		offline.gameObject.SetActive(false);
		scan.offlineDialog = offline;
		// The sequencer is a top-level object, not a child of the scan page.
		scan.sequencer = ConnectSequencer();

		// The module error (ErrorManager): its rescan button starts the scan again.
		var error = Add(root, "ModuleError", typeof(Image));
		Prefab.Text(error, "Message", "The robot's modules don't match its type. Check the cables and modules.");
		var rescan = Button(error, "Rescan", "Scan again");
		// Pressing Scan again calls RestartScan on the scan manager.
		rescan.onClick.AddPersistentListener(scan, "RestartScan");
		error.SetActive(false);
		Set(errors, "m_errorComponentDialog", error);
		// The error manager holds the rescan button's object, not its Button.
		Set(errors, "m_errorRescan", rescan.gameObject);
		return scan;
	}

	// The connect sequence the tutorial switches to once it is complete; its cut-scene data is not in
	// the first commit, so its frames (numbered as ScanManager and TutorialManager skip to them) hold
	// still with nothing to show.
	static SimpleSequencer ConnectSequencer()
	{
		// The sequencer's SubtitleManager sits on the same object, and playOnStart is off, so
		// nothing plays until it is started.
		var sequencer = Add<SimpleSequencer>(null, "ConnectSequencer", typeof(SubtitleManager));
		sequencer.playOnStart = false;
		sequencer.subtitleManager = sequencer.GetComponent<SubtitleManager>();
		sequencer.sequenceDataAsset = new SequenceManager();
		sequencer.sequenceDataAsset.shotDataAsset.Shots.Add(new ShotElement { name = "Connect" });
		// i runs from 0 to 12, giving frames Connect1 to Connect13. All of them use the single
		// shot "Connect", and each detects its own duration.
		for (int i = 0; i < 13; i++)
			sequencer.sequenceDataAsset.Sequence.Add(new SequenceFrame { frameName = "Connect" + (i + 1), shotName = "Connect", durationAutoDetect = true });
		sequencer.AssetNamesList = new System.Collections.Generic.List<string>();
		sequencer.EventAssetNamesList = new System.Collections.Generic.List<string>();
		return sequencer;
	}

	static StatusGroup StatusGroup(GameObject page)
	{
		var status = Add<StatusGroup>(page, "StatusGroup", typeof(CanvasGroup));
		var go = status.gameObject;
		// FirmwareManager reads the robot's serial from the name shown here, the object "MeccaName".
		status.pelrolixName = root.transform.Find("MeccaName").GetComponent<Text>();
		status.pelrolixName.transform.SetParent(go.transform, false);
		status.connectedText = Add<Text>(go, "Status");
		status.infoGroup = Add<PanelWrapper>(go, "Info", typeof(CanvasGroup));
		var info = status.infoGroup.gameObject;
		// Two pictures for each of the four models, a graphic and a logo. All start inactive, via
		// Picture.
		status.tallRobotGraphic = Picture(info, "TallRobot");
		status.tallRobotLogo = Picture(info, "TallLogo");
		status.shortRobotGraphic = Picture(info, "ShortRobot");
		status.shortRobotLogo = Picture(info, "ShortLogo");
		status.tallRobotGraphicG16 = Picture(info, "TallRobotG16");
		status.tallRobotLogoG16 = Picture(info, "TallLogoG16");
		status.shortRobotGraphicG16 = Picture(info, "ShortRobotG16");
		status.shortRobotLogoG16 = Picture(info, "ShortLogoG16");
		status.batteryGroup = Add<PanelWrapper>(info, "BatteryGroup", typeof(CanvasGroup));
		status.batteryLevel = Add<Slider>(status.batteryGroup.gameObject, "Battery");
		// The minimum stays at the Slider default of 0, so the battery range is 0 to 100.
		status.batteryLevel.maxValue = 100;
		status.batteryFill = Add<Image>(status.batteryLevel.gameObject, "Fill");
		status.batteryPercent = Add<Text>(status.batteryGroup.gameObject, "BatteryPercent");
		status.firmwareGroup = Add<PanelWrapper>(info, "FirmwareGroup", typeof(CanvasGroup));
		status.firmwareVersion = Add<Text>(status.firmwareGroup.gameObject, "Firmware");
		// The whole group starts hidden, along with its info pictures.
		go.SetActive(false);
		return status;
	}

	static AppVersionDialog AppVersion(GameObject page, ScanManager scan)
	{
		var dialog = Add<AppVersionDialog>(page, "AppVersion");
		var go = dialog.gameObject;
		dialog.scan = scan;
		dialog.messageText = Add<Text>(go, "Message");
		dialog.buttonOne = Button(go, "ButtonOne");
		// Each button was made without a label, so it gets its own Text named "Text", the name the
		// Button helper uses.
		dialog.buttonOneLabel = Add<Text>(dialog.buttonOne.gameObject, "Text");
		dialog.buttonTwo = Button(go, "ButtonTwo");
		dialog.buttonTwoLabel = Add<Text>(dialog.buttonTwo.gameObject, "Text");
		dialog.debugButton = Button(go, "DebugContinue");
		go.SetActive(false);
		return dialog;
	}

	static Image Picture(GameObject parent, string name)
	{
		var image = Add<Image>(parent, name);
		image.gameObject.SetActive(false);
		return image;
	}

	// An inactive object; templates under it are active themselves, so their copies are too.
	static GameObject Hidden(GameObject parent, string name)
	{
		var go = Add(parent, name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Reads pages.bottomMenu for the drawer toggle, so it needs ModeButtons first.
	/// </summary>
	static FileManager LoadPage()
	{
		var load = Add<FileManager>(root, "LoadPage", typeof(CanvasGroup), typeof(Animator));
		var page = load.gameObject;
		load.BLE = ble;
		load.timeline = timeline;
		Set(load, "panelAnimator", page.GetComponent<Animator>());
		load.headerTitle = Add<Text>(page, "Header");
		load.layoutParent = Add<RectTransform>(page, "Files", typeof(GridLayoutGroup));
		load.BackToAnimBehaviorPanel = Hidden(page, "BackToAnimBehavior");
		var footer = Add(page, "Footer");
		Set(load, "footerBar", footer);
		load.recordAudioButton = Button(footer, "RecordAudioTab", "Record");
		// Opens the audio recorder through the load page's OpenAudioRecorder method.
		load.recordAudioButton.onClick.AddPersistentListener(load, "OpenAudioRecorder");
		// Four tabs. Each has a hidden Selected child, added by Tab.
		load.savedAnimation = Tab(footer, "SavedTab", "My animations");
		load.limAnimation = Tab(footer, "LimTab", "Robot motions");
		load.presetAnimation = Tab(footer, "PresetTab", "Presets");
		load.savedBehaviors = Tab(footer, "BehaviorsTab", "Behaviors");
		// This alert also serves as the stored-motion dialog's invalid-name dialog.
		load.alertDialog = Alert(page);

		// This Templates object is the load page's own, separate from the scan page's.
		var file = Button(Hidden(page, "Templates"), "FileButton");
		file.gameObject.AddComponent<CanvasGroup>();
		var fileButton = file.gameObject.AddComponent<FileButton>();
		fileButton.button = file;
		// The label and the button name are the same Text.
		fileButton.label = fileButton.buttonName = Add<Text>(file.gameObject, "Label");
		load.fileButtonPrefab = file.gameObject;

		// The dialog for a motion stored on the robot: play, rename, delete.
		var lim = Add<SelectedLimDialog>(page, "LimDialog", typeof(CanvasGroup));
		var dialog = lim.gameObject;
		lim.label = Add<Text>(dialog, "Title");
		lim.playButton = Button(dialog, "PlayLim", "Play");
		lim.deleteButton = Button(dialog, "DeleteLim", "Delete");
		lim.cancelButton = Button(dialog, "CancelLim", "Cancel");
		// The rename field is stored on the dialog. The Rename button is not stored; it only calls
		// RenameLIM.
		Set(lim, "renameField", Add<InputField>(dialog, "LimName"));
		Button(dialog, "RenameLim", "Rename").onClick.AddPersistentListener(lim, "RenameLIM");
		Set(lim, "invalidDialog", load.alertDialog);
		dialog.SetActive(false);
		load.selectedLimDialog = lim;

		// The dialog for a saved animation: play, edit (load it on the timeline), delete.
		var anim = Add<SelectedAnimationDialog>(page, "AnimDialog", typeof(CanvasGroup));
		anim.label = Add<Text>(anim.gameObject, "AnimTitle");
		anim.playButton = Button(anim.gameObject, "PlayAnimFile", "Play");
		anim.editButton = Button(anim.gameObject, "EditAnim", "Edit");
		anim.deleteButton = Button(anim.gameObject, "DeleteAnim", "Delete");
		anim.cancelButton = Button(anim.gameObject, "CancelAnim", "Cancel");
		anim.gameObject.SetActive(false);
		load.selectedAnimationDialog = anim;

		// The dialog for a saved voice command, opened from a voice editor's Load: load, delete. The
		// drawer's button stays off meanwhile.
		var voice = Add<SelectedVoiceDialog>(page, "VoiceDialog", typeof(CanvasGroup));
		voice.label = Add<Text>(voice.gameObject, "Title");
		voice.loadButton = Button(voice.gameObject, "LoadCommandFile", "Load");
		voice.deleteButton = Button(voice.gameObject, "DeleteCommandFile", "Delete");
		voice.cancelButton = Button(voice.gameObject, "CancelCommandFile", "Cancel");
		voice.gameObject.SetActive(false);
		load.selectedVoiceDialog = voice;
		// The voice dialog's drawer button is the bottom menu's toggle, created in ModeButtons.
		load.openCloseButton = pages.bottomMenu.drawerToggle;
		return load;
	}

	static TabButton Tab(GameObject parent, string name, string label)
	{
		var tab = Button(parent, name, label).gameObject.AddComponent<TabButton>();
		// The highlight starts hidden.
		tab.selected = Hidden(tab.gameObject, "Selected");
		return tab;
	}

	// The debug console: a hex keypad, the last answers, recording and playing back a script; with
	// it the robot's presets and recording a new stored motion (Playback). Opened from the scan
	// page's Debug button.
	static void DebugPage()
	{
		// The console and Playback share one object, and both are given the same link.
		var console = Add<DebugScreen>(root, "DebugScreen", typeof(Playback));
		var go = console.gameObject;
		console.BLE = ble;
		go.GetComponent<Playback>().BLE = ble;
		console.Display = Add<Text>(go, "Display");
		console.Entry = Add<Text>(go, "Entry");
		console.Hint = Add<Text>(go, "Hint");
		var keys = Add(go, "Keys", typeof(GridLayoutGroup));
		// Sixteen keys. For example, 'A' makes a button named KeyA, labelled "A", which calls
		// keypress("A").
		foreach (char key in "0123456789ABCDEF")
			Button(keys, "Key" + key, key.ToString()).onClick.AddPersistentListener(console, "keypress", key.ToString());
		Button(go, "Backspace", "<").onClick.AddPersistentListener(console, "backspace");
		Button(go, "Enter", "Send").onClick.AddPersistentListener(console, "enter");
		console.recordOff = Button(go, "RecordOff", "Record").gameObject;
		console.recordOn = Button(go, "RecordOn", "Stop recording").gameObject;
		console.playOff = Button(go, "PlayOff", "Play").gameObject;
		console.playOn = Button(go, "PlayOn", "Stop").gameObject;
		// The on and off buttons of each pair call the same method. The On buttons start inactive.
		foreach (var button in new[] { console.recordOff, console.recordOn })
			button.GetComponent<Button>().onClick.AddPersistentListener(console, "recordPressed");
		foreach (var button in new[] { console.playOff, console.playOn })
			button.GetComponent<Button>().onClick.AddPersistentListener(console, "playPressed");
		console.recordOn.SetActive(false);
		console.playOn.SetActive(false);
		var presets = Add(go, "Presets");
		string[] names = { "Hello", "Celebrate", "Sad", "KungFu" };
		// Each preset passes (i + 1) * 100: Hello 100, Celebrate 200, Sad 300, KungFu 400.
		for (int i = 0; i < names.Length; i++)
			Button(presets, "Preset" + names[i], names[i]).onClick.AddPersistentListener(go.GetComponent<Playback>(), "playPreset", (i + 1) * 100);
		Button(go, "RecordLim", "Record motion").onClick.AddPersistentListener(go.GetComponent<Playback>(), "recordLIM", 0);
		// Close deactivates the console's own object.
		Button(go, "CloseDebug", "Close").onClick.AddPersistentListener(go, "SetActive", false);
		go.SetActive(false);
		// The console starts inactive. The scan page's Debug button reactivates it, so ScanPage
		// must already have run.
		Button(pages.scanningPage.gameObject, "DebugButton", "Debug").onClick.AddPersistentListener(go, "SetActive", true);
	}
}
