// The motion capture page, with the references its code reads: the 3D robot of each model (as the
// animation page builds them), whose effectors a finger moves while recording; its timeline, with the
// trim sliders that bound it; the record button, which counts down before it records; the file menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Prefab;

public static partial class MainScene
{
	static MocapPage MocapPage()
	{
		var page = Add<MocapPage>(root, "MocapPage", typeof(CanvasGroup));
		var go = page.gameObject;
		var camera = Add<Camera>(go, "MocapCamera");
		var wheels = new List<GameObject>();
		page.tallMocap = Grips(Robot(go, "TallMocap", pages.tallConfig, camera, wheels));
		page.shortMocap = Grips(Robot(go, "ShortMocap", pages.shortConfig, camera, wheels));
		foreach (var buttons in wheels)
			buttons.SetActive(false);

		// The timeline and record button (mocapPanel) and the trim sliders (extremePanel), which the
		// section's help hides while it shows.
		var panel = Add(go, "MocapPanel");
		var line = page.timeline = Add<MocapTimeline>(panel, "MocapTimeline");
		line.SC = largeSC;
		line.slider = Add<Slider>(line.gameObject, "MocapSlider");
		line.scrubber = Add<Image>(line.slider.gameObject, "MocapScrubber");
		line.goAudioSource = Add<AudioSource>(line.gameObject, "MocapClip");
		line.timelineGraph = Add<TimelineGraph>(line.gameObject, "MocapGraph");
		line.timelineGraph.uiCamera = Camera.main;
		line.playPause = Toggle<PlayPauseButton>(line.gameObject, "PlayMocap", "Play");
		line.notificationDialog = Alert(go);
		var extremes = Add(go, "ExtremePanel");
		line.minTrim = Add<Slider>(extremes, "MinTrim");
		line.maxTrim = Add<Slider>(extremes, "MaxTrim");
		line.maxTrim.maxValue = TimelineManager.MAX_ANIMATION_LENGTH;
		line.maxTrim.value = TimelineManager.MAX_ANIMATION_LENGTH;

		var record = line.recordButton = Toggle<RecordStopButton>(panel, "RecordStopButton", "Record");
		record.countdown = Prefab.Text(record.gameObject, "Countdown");
		record.countdown.gameObject.SetActive(false);
		record.beepSFX = Add<AudioSource>(record.gameObject, "Beep");
		record.playPause = line.playPause;
		record.saveAnimButton = AnimFileMenu(go, line).triggerButton;
		var help = GameObject.Find("HelpersController").GetComponent<ControllerFunctions>();
		Set(help, "mocapPanel", panel);
		Set(help, "extremePanel", extremes);
		return page;
	}

	// A play button: its button and the play and pause icons it swaps.
	static T Toggle<T>(GameObject parent, string name, string label) where T : PlayPauseButton
	{
		var play = Add<T>(parent, name, typeof(CanvasGroup));
		play.button = Button(play.gameObject, name + "Button", label);
		play.playIcon = Add<Image>(play.gameObject, name + "Icon");
		play.pauseIcon = Add<Image>(play.gameObject, name + "StopIcon");
		play.pauseIcon.gameObject.SetActive(false);
		return play;
	}

	// A finger on an effector moves it (the robot's IK component casts a ray at its collider); each is
	// named by the first word of its name, to be typed.
	static GameObject Grips(GameObject robot)
	{
		foreach (var effector in robot.GetComponentsInChildren<Effector3D>(true))
		{
			effector.name = effector.name.Split(' ')[0];
			effector.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 40f);
		}
		return robot;
	}
}
