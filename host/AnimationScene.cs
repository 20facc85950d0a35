// The animation builder page, with the references its code reads: its two modes (the sliders, a brain
// module per robot module, and the 3D robot posed by dragging handles), the 3D robot of each model, the
// mode selector, the timeline with its play and voice buttons and graph, and the file menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Prefab;

public static partial class MainScene
{
	static AnimationBuilderPage AnimationPage()
	{
		var page = Add<AnimationBuilderPage>(root, "AnimBuilder", typeof(CanvasGroup));
		var go = page.gameObject;
		var templates = Hidden(go, "Templates");
		page.timeline = timeline = Timeline(go);
		page.modeSelector = Modes(go);

		// The sliders mode builds a brain module of sliders and buttons for each robot module.
		var sliders = page.sliderMode = Add<SliderModeManager>(go, "Sliders", typeof(CanvasGroup));
		sliders.SC = largeSC;
		sliders.timeline = timeline;
		sliders.layoutParent = Add<RectTransform>(sliders.gameObject, "Modules");
		SliderTemplates(sliders, templates);

		// The 3D mode: a handle for each of the robot's effectors (hands, head), the rotate buttons, the
		// lights panels of each model, and the wheel buttons the robots' wheels show their turning on.
		var humanoid = page.humanoidMode = Add<HumanoidMode>(go, "Humanoid", typeof(CanvasGroup));
		var mode = humanoid.gameObject;
		humanoid.animBuilder = page;
		humanoid.timeline = timeline;
		humanoid.uiCamera = Camera.main;
		humanoid.draggableParent = Add<PanelWrapper>(mode, "Handles", typeof(CanvasGroup));
		humanoid.rotateButtons = Add<PanelWrapper>(mode, "RotateButtons", typeof(CanvasGroup));
		humanoid.tallLightsMode = Add<PanelWrapper>(mode, "TallLights", typeof(CanvasGroup));
		humanoid.shortLightsMode = Add<PanelWrapper>(mode, "ShortLights", typeof(CanvasGroup));
		humanoid.tallLightsModeG16 = Add<PanelWrapper>(mode, "TallLightsG16", typeof(CanvasGroup));
		humanoid.shortLightsModeG16 = Add<PanelWrapper>(mode, "ShortLightsG16", typeof(CanvasGroup));
		var wheels = Add(mode, "WheelButtons");
		humanoid.rollerButtons = new[] { wheels };
		var feet = new Animator[4];
		for (int i = 0; i < feet.Length; i++)
			feet[i] = Button(wheels, (i < 2 ? "Left" : "Right") + (i % 2 == 0 ? "Forward" : "Backward")).gameObject.AddComponent<Animator>();
		var handle = Button(templates, "DraggableButton");
		handle.gameObject.AddComponent<DraggableButton>();
		humanoid.draggableButtonPrefab = handle.gameObject;

		// The 3D robots, of which the page shows the connected model's, seen through the 3D camera.
		var camera = Add<Camera>(go, "Camera3D");
		page.tallPelrolix = humanoid.tallRobot = Robot(go, "TallPelrolix", pages.tallConfig, camera, feet);
		page.tallPelrolixG16 = humanoid.tallRobotG16 = Robot(go, "TallPelrolixG16", pages.tallConfigG16, camera, feet);
		page.shortPelrolix = humanoid.shortRobot = Robot(go, "ShortPelrolix", pages.shortConfig, camera, feet);
		page.shortPelrolixG16 = humanoid.shortRobotG16 = Robot(go, "ShortPelrolixG16", pages.shortConfigG16, camera, feet);

		AnimFileMenu(go, timeline);
		return page;
	}

	// The timeline: its slider and scrubber, the graph of what was recorded, the play button, the
	// voice button (held to record), the clip it plays and the alert for the end of the timeline.
	static TimelineManager Timeline(GameObject page)
	{
		var line = Add<TimelineManager>(page, "Timeline");
		var go = line.gameObject;
		line.SC = largeSC;
		line.slider = Add<Slider>(go, "TimelineSlider");
		line.scrubber = Add<Image>(line.slider.gameObject, "Scrubber");
		line.goAudioSource = Add<AudioSource>(go, "VoiceClip");
		line.timelineGraph = Add<TimelineGraph>(go, "Graph");
		line.timelineGraph.uiCamera = Camera.main;
		// The tutorial knows the play, voice, mode and file objects by their names (ProgressToNext).
		var play = line.playPause = Add<PlayPauseButton>(go, "PlayAnimation", typeof(CanvasGroup));
		play.button = Button(play.gameObject, "PlayAnim", "Play");
		play.playIcon = Add<Image>(play.gameObject, "AnimPlayIcon");
		play.pauseIcon = Add<Image>(play.gameObject, "AnimPauseIcon");
		play.pauseIcon.gameObject.SetActive(false);
		var voice = line.recordAudio = Button(go, "RecordAudio", "Voice").gameObject.AddComponent<RecordAudioButton>();
		voice.timeline = line;
		voice.playButton = play.button;
		line.notificationDialog = Alert(page);
		return line;
	}

	// The mode selector: the current mode's button opens a fan of the three modes.
	static ModeSelector Modes(GameObject page)
	{
		var selector = Add<ModeSelector>(page, "ModeSelector", typeof(CanvasGroup));
		var go = selector.gameObject;
		selector.parentCanvas = page.GetComponent<CanvasGroup>();
		selector.currentMode = Mode(go, "CurrentMode", "Mode", ModeSelector.MODE.PELROLIX);
		selector.mode1 = Mode(go, "Mode1", "Pose", ModeSelector.MODE.PELROLIX);
		selector.mode2 = Mode(go, "LightsMode", "Lights", ModeSelector.MODE.LIGHTS);
		selector.mode3 = Mode(go, "SlidersMode", "Sliders", ModeSelector.MODE.SLIDERS);
		selector.children = new[] { (RectTransform)selector.mode1.transform, (RectTransform)selector.mode2.transform, (RectTransform)selector.mode3.transform };
		selector.cancelButton = Button(go, "CloseModes");
		selector.flipOut = Add(go, "FlipOut");
		selector.retractSFX = Add<AudioSource>(go, "Retract").gameObject;
		selector.extendSFX = Add<AudioSource>(go, "Extend").gameObject;
		return selector;
	}

	static ModeButton Mode(GameObject parent, string name, string label, ModeSelector.MODE mode)
	{
		var button = Button(parent, name, label);
		var modeButton = button.gameObject.AddComponent<ModeButton>();
		modeButton.mode = mode;
		modeButton.button = button;
		modeButton.icon = button.GetComponent<Image>();
		return modeButton;
	}

	// What the sliders mode copies: a brain module (its name, renamed by holding it), a servo (its
	// slider and colour button), a light (its colour button) and a wheel (forward and backward).
	static void SliderTemplates(SliderModeManager sliders, GameObject templates)
	{
		var module = Add<BrainModule>(templates, "BrainModule");
		module.label = Add<Text>(module.gameObject, "ModuleName");
		module.renameButton = Button(module.gameObject, "RenameModule").gameObject.AddComponent<TriggerOnHoldButton>();
		module.renameButton.button = module.renameButton.GetComponent<Button>();
		sliders.brainModule = module.gameObject;

		var servo = Add<ServoComponent>(templates, "ServoSlider");
		servo.slider = Add<Slider>(servo.gameObject, "ServoAngle");
		servo.button = Button(servo.gameObject, "ServoColor");
		servo.colorFill = new[] { servo.button.GetComponent<Image>() };
		sliders.servoComponent = servo.gameObject;

		var led = Add<LEDComponent>(templates, "LightButton");
		led.button = Button(led.gameObject, "LightColor");
		led.colorFill = led.button.GetComponent<Image>();
		sliders.ledComponent = led.gameObject;

		var wheel = Add<RollerComponent>(templates, "Wheel");
		wheel.forwardButton = Add<Toggle>(wheel.gameObject, "WheelForward");
		wheel.backwardButton = Add<Toggle>(wheel.gameObject, "WheelBackward");
		sliders.rollerComponent = wheel.gameObject;
	}

	// A 3D robot of one model, hidden: a part for each module of the model's configuration with its
	// servos (Servo3D, each with its light), light (LED3D) and wheels (Roller3D), numbered as the
	// timeline numbers them, and the four effectors the handles move: the hands move the arms' servos,
	// the head's look and tilt its first and second servo. IK drags them through the 3D camera.
	static GameObject Robot(GameObject parent, string name, TextAsset config, Camera camera, Animator[] feet)
	{
		var robot = Add(parent, name, typeof(Animator), typeof(IK));
		robot.GetComponent<IK>().cameraIK = camera;
		var modules = new PelrolixConfig(config.text).modules;
		var servos = new List<Servo3D>[modules.Length];
		int wheels = 0;
		for (int m = 0; m < modules.Length; m++)
		{
			var part = Add(robot, modules[m].name);
			servos[m] = new List<Servo3D>();
			for (int s = 0; s < modules[m].components.Count; s++)
			{
				Component3D component = null;
				switch (modules[m].components[s])
				{
					case COMPONENT.SERVO:
						var servo = Add<Servo3D>(part, "Servo" + (s + 1));
						servo.led = Add<Light>(servo.gameObject, "ServoLight");
						servos[m].Add(servo);
						component = servo;
						break;
					case COMPONENT.LED:
						component = Add<LED3D>(part, "Light");
						break;
					case COMPONENT.ROLLER:
						var wheel = Add<Roller3D>(part, "Wheel" + (s + 1));
						wheel.forwardButton = feet[2 * wheels];
						wheel.backwardButton = feet[2 * wheels + 1];
						wheels++;
						component = wheel;
						break;
				}
				if (component == null)
					continue;
				component.SC = largeSC;
				component.module = m;
				component.slot = s;
			}
		}
		Effector(robot, "LeftHand Effector", Effector3D.LOCATION.LEFT_HAND, servos[2].ToArray());
		Effector(robot, "RightHand Effector", Effector3D.LOCATION.RIGHT_HAND, servos[4].ToArray());
		Effector(robot, "LookAt Effector", Effector3D.LOCATION.HEAD_LOOK, new[] { servos[0][0] });
		Effector(robot, "Pole Effector", Effector3D.LOCATION.HEAD_TILT, new[] { servos[0][1] });
		robot.SetActive(false);
		return robot;
	}

	static void Effector(GameObject robot, string name, Effector3D.LOCATION location, Servo3D[] servos)
	{
		var effector = Add<Effector3D>(robot, name);
		effector.location = location;
		effector.servos = servos;
	}

	// The file menu (SaveAnimButton): its button opens the menu; Save asks for a file name, Load opens
	// the load page's animations, New starts the timeline anew. It stays usable over the page it locks.
	static void AnimFileMenu(GameObject page, TimelineManager line)
	{
		var file = Add<SaveAnimButton>(page, "SaveAnimButton", typeof(CanvasGroup));
		file.GetComponent<CanvasGroup>().ignoreParentGroups = true;
		file.parentCanvas = page.GetComponent<CanvasGroup>();
		file.timeline = line;
		file.alertDialog = line.notificationDialog;
		file.triggerButton = Button(file.gameObject, "AnimFileButton", "File");
		var panel = Add<PanelWrapper>(file.gameObject, "AnimFilePanel", typeof(CanvasGroup));
		file.buttonPanel = panel;
		file.saveButton = Button(panel.gameObject, "SaveAnim", "Save");
		file.loadButton = Button(panel.gameObject, "LoadAnim", "Load");
		file.newButton = Button(panel.gameObject, "NewAnim", "New");
		file.cancel = Button(panel.gameObject, "CloseAnimMenu", "Close");

		var name = Add<SetFileNameDialog>(file.gameObject, "AnimNameDialog", typeof(CanvasGroup));
		name.input = Add<InputField>(name.gameObject, "AnimName");
		name.save = Button(name.gameObject, "SaveAnimFile", "Save");
		name.cancel = Button(name.gameObject, "CancelAnimSave", "Cancel");
		name.saveAndNew = Button(name.gameObject, "SaveAnimAndNew", "Save and new");
		name.gameObject.SetActive(false);
		file.setFileNameDialog = name;
		line.recordAudio.saveAnimButton = file.triggerButton;
	}
}
