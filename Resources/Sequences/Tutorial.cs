// The first-run tutorial's cut-scene data (the sequenceDataAsset of "Sequencer-Tutorial"): its frames in
// order, numbered from 1 as TutorialManager skips to them, each firing its events at their times (in
// seconds from the frame's start). A HOLD frame does not end on its own: the tap the tutorial points at
// skips ahead (TutorialManager.ProgressToNext), or its own SkipFromSequencer event does. Spacers are never
// played; they keep the frame numbers the code names. Events name their targets as the sequencer's
// EventAssetNamesList does (host/TutorialScene.cs); subtitles are terms of Resources/I2Languages.txt.
// No voice-over and no shot art: one empty shot.
using System.Collections.Generic;

public static class TutorialSequence
{
	const float HOLD = -1f;

	public static SequenceManager Build()
	{
		var data = new SequenceManager();
		data.shotDataAsset.Shots.Add(new ShotElement { name = "Tutorial" });

		// 1-12: the scan. The tutorial scans by itself; the first robot found resumes it.
		Frame(data, "Welcome", 2.5f, Call(0, "SubtitleManager", "SetSubtitleUIPosition", "Middle"), Call(0, "TutorialSubtitles", "ShowSubtitleBackground", "true"), Say(0, "SUBTITLES_WELCOME"));
		Frame(data, "Skip", 2.5f, Call(0, "TutorialManager", "LimitToSkipButton"), Say(0, "SUBTITLES_SKIP"));
		Frame(data, "NoRobot", 2.5f, Call(0, "OfflineButton", "ToggleOn"), Call(0, "TutorialManager", "LimitToOfflineModeButton"), Say(0, "SUBTITLES_NOROBOT"));
		Frame(data, "Scan", 2.5f, Say(0, "SUBTITLES_SCANNING"), Call(2f, "TutorialManager", "AutoRobotScan"));
		Frame(data, "TapRobot", HOLD, Call(0, "TutorialManager", "LimitToRobotConnect"), Say(0, "SUBTITLES_TAPROBOT"));
		Spacers(data, 12);

		// 13-21: connecting (13 is also where a rescan starts again), then the menu and the animate tab.
		Frame(data, "Connecting", 1.5f, Say(0, "SUBTITLES_CONNECTING"), Call(1f, "TutorialManager", "ConditionalPause"));
		Frame(data, "Connected", 2.5f, Call(0, "OfflineButton", "ToggleOff"), Call(0, "TutorialManager", "TriggerRobotIntro"), Call(0, "TutorialManager", "DisconnectButton", "Show"), Say(0, "SUBTITLES_THISAPPCONTROLMECC"));
		Frame(data, "Disconnect", 2.5f, Call(0, "TutorialManager", "DisconnectButton", "Enable"), Say(0, "SUBTITLES_DISCONNECT"));
		Frame(data, "Menu", 2.5f, Call(0, "ScanningPage", "ShowSlider"), Call(0, "TutorialManager", "OpenBottomSlider"), Call(0, "SubtitleManager", "SetSubtitleUIPosition", "OverMenu"), Say(0, "SUBTITLES_MENU"));
		Frame(data, "Animate", 1f, Call(0, "TutorialManager", "PointToAnimateButton"), Say(0, "SUBTITLES_TAPANIMATE"));
		Frame(data, "AnimateTap", HOLD, Call(0, "TutorialManager", "LimitToAnimateButton"));
		Spacers(data, 21);

		// 22-25: offline (the offline button before the robot connects): a practice robot instead.
		Frame(data, "Offline", 2.5f, Call(0, "OfflineButton", "ToggleOff"), Call(0, "SubtitleManager", "SetSubtitleUIPosition", "Middle"), Say(0, "SUBTITLES_APPOFFLINEMODE"));
		Frame(data, "OfflineAnimate", HOLD, Call(0, "TutorialManager", "OpenBottomSlider"), Call(0, "TutorialManager", "PointToAnimateButton"), Call(0.5f, "TutorialManager", "LimitToAnimateButton"), Say(0, "SUBTITLES_ANIMATEOFFLINE"));
		Frame(data, "PickRobot", 1f, Call(0, "TutorialManager", "PointToOfflineShortButton"), Say(0, "SUBTITLES_PICKROBOT"));
		Frame(data, "PickRobotTap", HOLD, Call(0, "TutorialManager", "LimitToOfflineShortButton"));

		// 26-33: the animate page: the mode button, pose mode, the left hand.
		Frame(data, "AnimatePage", 2.5f, Call(0, "SubtitleManager", "SetSubtitleUIPosition", "Top"), Say(0, "SUBTITLES_ANIMATEPAGE"));
		Frame(data, "Modes", HOLD, Call(0, "TutorialManager", "LimitToModeButton"), Say(0, "SUBTITLES_MODES"));
		Spacers(data, 28);
		Frame(data, "Pose", 2.5f, Say(0, "SUBTITLES_POSE"));
		Frame(data, "LeftHand", 1f, Call(0, "TutorialManager", "PointToLeftDrag"), Say(0, "SUBTITLES_DRAGLEFT"));
		Frame(data, "LeftHandDrag", HOLD, Call(0, "TutorialManager", "LimitToLeftDrag"));
		Spacers(data, 33);

		// 34-44: the timeline: slide back, play.
		Frame(data, "Timeline", HOLD, Call(0, "TutorialManager", "DisableRecordUI"), Say(0, "SUBTITLES_TIMELINE"), Call(2.5f, "Sequencer-Tutorial", "SkipFromSequencer", "42"));
		Spacers(data, 41);
		Frame(data, "SlideBack", 3f, Call(0, "TutorialManager", "PointToSlider"), Call(0, "TutorialManager", "HighlightSlider"), Say(0, "SUBTITLES_SLIDEBACK"), Call(2.5f, "TutorialManager", "Pause"));
		Frame(data, "Play", 1f, Call(0, "TutorialManager", "PointToPlayButton"), Say(0, "SUBTITLES_PLAY"));
		Frame(data, "PlayTap", HOLD, Call(0, "TutorialManager", "LimitToPlayButton"));

		// 45-55: a voice clip, turning the robot, the right hand, playing again.
		Frame(data, "Voice", 2.5f, Say(0, "SUBTITLES_VOICE"));
		Frame(data, "Record", HOLD, Call(0, "TutorialManager", "PointToRecordButton"), Say(0, "SUBTITLES_RECORD"), Call(2.5f, "Sequencer-Tutorial", "SkipFromSequencer", "48"));
		Spacers(data, 47);
		Frame(data, "RecordHold", 1f, Call(0, "TutorialManager", "LimitToRecordButton"), Say(0, "SUBTITLES_HEYPELROLIXHEARME"), Call(0.5f, "TutorialManager", "Pause"));
		Frame(data, "Rotate", 1f, Call(0, "TutorialManager", "PointToRightRotate"), Say(0, "SUBTITLES_ROTATE"));
		Frame(data, "RotateTap", HOLD, Call(0, "TutorialManager", "LimitToRightRotate"));
		Spacers(data, 51);
		Frame(data, "RightHand", HOLD, Call(0, "TutorialManager", "LimitToRightDrag"), Say(0, "SUBTITLES_DRAGRIGHT"));
		Spacers(data, 53);
		Frame(data, "PlayAgain", 3f, Call(0, "TutorialManager", "DisableRecordUIHidden"), Say(0, "SUBTITLES_PLAYAGAIN"), Call(2.5f, "TutorialManager", "Pause"));
		Spacers(data, 55);

		// 56-64: saving, then the menu again with every page open, behaviours, the end.
		Frame(data, "Save", 2.5f, Say(0, "SUBTITLES_SAVE"));
		Frame(data, "FileMenu", HOLD, Call(0, "TutorialManager", "LimitToFileMenu"), Say(0, "SUBTITLES_FILEMENU"));
		Spacers(data, 59);
		Frame(data, "SaveOpen", HOLD, Call(0, "TutorialManager", "LimitToSaveOpen"), Say(0, "SUBTITLES_TAPSAVE"));
		Frame(data, "SaveName", 3f, Say(0, "SUBTITLES_SAVENAME"), Call(2.5f, "TutorialManager", "LimitToSaveInteraction"));
		Frame(data, "Saved", 2.5f, Call(0, "TutorialManager", "CloseSaveAndOpenBottomSlider"), Call(0, "SubtitleManager", "SetSubtitleUIPosition", "OverMenu"), Say(0, "SUBTITLES_SAVED"));
		Frame(data, "Behaviors", 2.5f, Call(0, "TutorialManager", "ActivateBottomButtons"), Say(0, "SUBTITLES_BEHAVIORS"));
		Frame(data, "End", 2.5f, Say(0, "SUBTITLES_END"));
		return data;
	}

	static void Frame(SequenceManager data, string name, float duration, params SequenceEvent[] events)
	{
		data.Sequence.Add(new SequenceFrame { frameName = name, shotName = "Tutorial", duration = duration < 0 ? 0 : duration, durationAutoDetect = duration == HOLD, events = new List<SequenceEvent>(events) });
	}

	static void Spacers(SequenceManager data, int lastFrame)
	{
		while (data.Sequence.Count < lastFrame)
			Frame(data, "Spacer", 0);
	}

	// A subtitle: the term in the current language (SubtitleManager.SetSubtitles).
	static SequenceEvent Say(float at, string term)
	{
		return new SequenceEvent { eventName = term, fireTime = at, subtitles = "", localeKey = term, subtitleTarget = "SubtitleManager", subtitleMethod = "SetSubtitles" };
	}

	// A message to an event object: a method of it with the parameter, or ToggleOn/ToggleOff.
	static SequenceEvent Call(float at, string target, string method, string parameter = "")
	{
		return new SequenceEvent { eventName = method, fireTime = at, messageTarget = target, messageStartMethod = method, messageStartParams = parameter, messageEndMethod = "" };
	}
}
