// The first-run tutorial, with the references TutorialManager reads: its sequencer "Sequencer-Tutorial"
// playing Resources/Sequences/Tutorial.cs and the objects its events reach, the subtitles (SubtitleManager
// and the TutorialSubtitleUI "TutorialSubtitles"), the voice-over object, the skip button shown while it
// plays, the pieces it blocks and points with, and the controls its steps point at (m_uiList).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Prefab;

public static partial class MainScene
{
	static void Tutorial()
	{
		var scan = (ScanManager)pages.scanningPage;
		tutorial = Add<TutorialManager>(null, "TutorialManager");
		var subtitles = Add<SubtitleManager>(null, "SubtitleManager");
		subtitles.displaySubtitles = true;
		var sequencer = Add<SimpleSequencer>(tutorial.gameObject, "Sequencer-Tutorial");
		sequencer.playOnStart = false;
		sequencer.subtitleManager = subtitles;
		sequencer.sequenceDataAsset = TutorialSequence.Build();
		sequencer.AssetNamesList = new List<string>();
		sequencer.AssetObjectList = new List<GameObject>();
		tutorial.m_sequencer = sequencer;
		tutorial.sequencerList = new[] { sequencer, scan.sequencer };
		// The voice-over object: the sequencer plays the tutorial's lines on its AudioSource.
		tutorial.audioChecker = Add<DisableDuringAudio>(tutorial.gameObject, "VoiceOver", typeof(AudioSource));
		tutorial.m_coach = Add(root, "Coach");
		tutorial.m_coach.SetActive(false);
		Set(tutorial, "m_uiRoot", root.transform);
		Set(tutorial, "m_blockPanelPrefab", pages.blockingPanel);
		var blank = Add<Image>(root, "BlankBlocking");
		blank.gameObject.SetActive(false);
		Set(tutorial, "m_blankBlocking", blank.gameObject);
		Set(tutorial, "m_blankBlockingImage", blank);
		foreach (var name in new[] { "m_drawerBlocker", "m_arrow", "m_curvedArrow", "m_outlineCircle", "m_outlineSquare", "endTutorial", "m_dronePrefab" })
		{
			var part = Add(root, name.Replace("m_", ""), typeof(Image));
			part.SetActive(false);
			Set(tutorial, name, part);
		}
		Set(tutorial, "m_effectObject", Add<ParticleSystem>(root, "Effect"));
		Set(tutorial, "m_scan", scan);
		Set(tutorial, "m_bottomMenu", pages.bottomMenu);

		// The skip button, shown while the tutorial's sequence plays.
		var skip = Button(root, "Tutorial-SkipButton", "Skip tour");
		skip.onClick.AddPersistentListener(tutorial, "SkipTutorial");
		skip.gameObject.SetActive(false);
		var onStart = tutorial.gameObject.AddComponent<ToggleOnSequenceStart>();
		var onEnd = tutorial.gameObject.AddComponent<ToggleOnSequenceComplete>();
		onStart.sequencer = onEnd.sequencer = sequencer;
		onStart.toggleObjects = onEnd.toggleObjects = new[] { skip.gameObject };

		// The scan page's parts the tutorial uses: the way on without a robot, the disconnect button.
		var offline = scan.tutorialOfflineButton;
		offline.AddComponent<Image>();
		offline.AddComponent<Button>().onClick.AddPersistentListener(tutorial, "SetToOffline");
		Prefab.Text(offline, "Text", "No robot? Try offline");
		Button(scan.disconnectButton, "Disconnect", "Disconnect").onClick.AddPersistentListener(scan, "ClickDisconnect");
		scan.gameObject.AddComponent<ToggleScanningPageParts>().scanManager = scan;
		// The animate tab released over the scan page moves the tutorial on (ModeSelectButtons.FingerUp).
		Trigger(pages.modeButtons.animateButton.gameObject, EventTriggerType.PointerUp, pages.modeButtons, "FingerUp", (int)PageManagerSingleton.PAGE.SCAN);
		// The 3D robot's turn button, a step of the tutorial: it moves the tutorial on while that runs,
		// as the app's other controls do.
		var anim = (AnimationBuilderPage)pages.animBuilder;
		var rotate = Button(anim.humanoidMode.rotateButtons.gameObject, "RotateRight", "Turn");
		rotate.onClick.AddListener(() => { if (TutorialManager.ACTIVE) tutorial.ProgressToNext("RotateRight"); });
		var file = anim.GetComponentInChildren<SaveAnimButton>();
		Set(tutorial, "m_saveSlideOut", file);
		Set(tutorial, "m_saveCloseButton", file.setFileNameDialog.cancel);

		var ui = Subtitles(subtitles);
		sequencer.EventAssetNamesList = new List<string> { "TutorialManager", "Sequencer-Tutorial", "SubtitleManager", "TutorialSubtitles", "ScanningPage", "OfflineButton" };
		sequencer.EventObjectList = new List<GameObject> { tutorial.gameObject, sequencer.gameObject, subtitles.gameObject, ui, scan.gameObject, offline };

		// The controls the steps point at, by their place in the list (13 and 15 are not read).
		var modes = pages.modeButtons;
		var pointers = new Transform[22];
		pointers[0] = modes.animateButton.transform;
		pointers[1] = anim.modeSelector.currentMode.transform;
		pointers[2] = anim.modeSelector.mode1.transform;
		pointers[3] = timeline.timelineGraph.transform;
		pointers[4] = timeline.slider.transform;
		pointers[5] = timeline.playPause.button.transform;
		pointers[6] = timeline.recordAudio.transform;
		pointers[7] = rotate.transform;
		pointers[8] = file.triggerButton.transform;
		pointers[9] = file.saveButton.transform;
		pointers[10] = offline.transform;
		// The short practice robot (OfflineDialog).
		pointers[11] = ((OfflineDialog)scan.offlineDialog).shortRobot.transform;
		pointers[12] = timeline.scrubber.transform;
		pointers[14] = skip.transform;
		pointers[16] = file.setFileNameDialog.transform;
		pointers[17] = modes.helpButton.transform;
		pointers[18] = modes.scanButton.transform;
		pointers[19] = modes.loadButton.transform;
		pointers[20] = modes.behaviorButton.transform;
		pointers[21] = scan.disconnectButton.transform;
		Set(tutorial, "m_uiList", pointers);
	}

	// The subtitles: the label moves to the place SubtitleManager names, over a background the
	// sequence shows or hides.
	static GameObject Subtitles(SubtitleManager manager)
	{
		var ui = Add<TutorialSubtitleUI>(root, "TutorialSubtitles");
		var display = Hidden(ui.gameObject, "Display");
		Set(ui, "subManager", manager);
		Set(ui, "displayContainer", display);
		Set(ui, "iPhoneBackgroundContainer", Hidden(display, "Background").transform);
		foreach (var place in new[] { "Top", "Middle", "Bottom", "NearTop", "NearBottom", "AnimRobotFeet", "UnderHeader", "OverMenu" })
			Set(ui, char.ToLower(place[0]) + place.Substring(1) + "Location", Add(display, place).transform);
		var label = Add<UILabel>(display.transform.Find("Middle").gameObject, "Subtitle");
		Set(ui, "subtitles", label);
		Set(ui, "subtitlesContainer", label.gameObject);
		return ui.gameObject;
	}
}
