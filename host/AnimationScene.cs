// The animation builder page, with the references its code reads: its two modes (the sliders, a brain
// module per robot module, and the 3D robot posed by dragging handles), the 3D robot of each model, the
// mode selector, the timeline with its play and voice buttons and graph, and the file menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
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
		// The colour pickers of the module lights and the servo lights, and the dialog that renames a module.
		var ledPicker = sliders.colorPicker = Picker<LEDColorPicker>(go, "LightColorPicker");
		ledPicker.duration = Add<Slider>(ledPicker.gameObject, "Duration");
		// A light fades over 0..7 seconds.
		ledPicker.duration.maxValue = 7;
		var servoPicker = sliders.servoColorPicker = Picker<ServoColorPicker>(go, "ServoColorPicker");
		var rename = sliders.renameModuleDialog = Add<RenameModuleDialog>(go, "RenameModuleDialog", typeof(CanvasGroup));
		rename.input = Add<InputField>(rename.gameObject, "NewModuleName");
		rename.save = Button(rename.gameObject, "SaveModuleName", "Save");
		rename.cancel = Button(rename.gameObject, "CancelModuleName", "Cancel");
		rename.gameObject.SetActive(false);

		// The 3D mode: a handle for each of the robot's effectors (hands, head), the rotate buttons and the
		// lights panels of each model.
		var humanoid = page.humanoidMode = Add<HumanoidMode>(go, "Humanoid", typeof(CanvasGroup));
		var mode = humanoid.gameObject;
		humanoid.animBuilder = page;
		humanoid.timeline = timeline;
		humanoid.uiCamera = Camera.main;
		humanoid.draggableParent = Add<PanelWrapper>(mode, "Handles", typeof(CanvasGroup));
		humanoid.rotateButtons = Add<PanelWrapper>(mode, "RotateButtons", typeof(CanvasGroup));
		humanoid.tallLightsMode = Lights(mode, "TallLights", pages.tallConfig, servoPicker, ledPicker);
		humanoid.shortLightsMode = Lights(mode, "ShortLights", pages.shortConfig, servoPicker, ledPicker);
		humanoid.tallLightsModeG16 = Lights(mode, "TallLightsG16", pages.tallConfigG16, servoPicker, ledPicker);
		humanoid.shortLightsModeG16 = Lights(mode, "ShortLightsG16", pages.shortConfigG16, servoPicker, ledPicker);
		var handle = Button(templates, "DraggableButton");
		handle.gameObject.AddComponent<DraggableButton>();
		humanoid.draggableButtonPrefab = handle.gameObject;

		// The 3D robots, of which the page shows the connected model's, seen through the 3D camera, each
		// with the wheel buttons the 3D mode shows outside the lights.
		var camera = Add<Camera>(go, "Camera3D");
		var wheels = new List<GameObject>();
		page.tallPelrolix = humanoid.tallRobot = Robot(go, "TallPelrolix", pages.tallConfig, camera, wheels);
		page.tallPelrolixG16 = humanoid.tallRobotG16 = Robot(go, "TallPelrolixG16", pages.tallConfigG16, camera, wheels);
		page.shortPelrolix = humanoid.shortRobot = Robot(go, "ShortPelrolix", pages.shortConfig, camera, wheels);
		page.shortPelrolixG16 = humanoid.shortRobotG16 = Robot(go, "ShortPelrolixG16", pages.shortConfigG16, camera, wheels);
		humanoid.rollerButtons = wheels.ToArray();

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
	// slider, which sends its value while touched, and colour button), a light (its colour button) and
	// a wheel (forward and backward, turning while held).
	static void SliderTemplates(SliderModeManager sliders, GameObject templates)
	{
		var module = Add<BrainModule>(templates, "BrainModule");
		module.label = Add<Text>(module.gameObject, "ModuleName");
		module.renameButton = Button(module.gameObject, "RenameModule").gameObject.AddComponent<TriggerOnHoldButton>();
		module.renameButton.button = module.renameButton.GetComponent<Button>();
		Held(module.renameButton.gameObject, module.renameButton, "OnFingerDown", "CancelFingerDown");
		sliders.brainModule = module.gameObject;

		var servo = Add<ServoComponent>(templates, "ServoSlider");
		servo.slider = Add<Slider>(servo.gameObject, "ServoAngle");
		Held(servo.slider.gameObject, servo, "OnPointerDown", "OnPointerUp");
		servo.button = Button(servo.gameObject, "ServoColor");
		servo.colorFill = new[] { servo.button.GetComponent<Image>() };
		sliders.servoComponent = servo.gameObject;

		var led = Add<LEDComponent>(templates, "LightButton");
		led.button = Button(led.gameObject, "LightColor");
		led.colorFill = led.button.GetComponent<Image>();
		sliders.ledComponent = led.gameObject;

		var wheel = Add<RollerComponent>(templates, "Wheel");
		wheel.forwardButton = Add<Toggle>(wheel.gameObject, "WheelForward");
		Held(wheel.forwardButton.gameObject, wheel, "ForwardButtonPressed", "ForwardButtonReleased");
		wheel.backwardButton = Add<Toggle>(wheel.gameObject, "WheelBackward");
		Held(wheel.backwardButton.gameObject, wheel, "BackwardButtonPressed", "BackwardButtonReleased");
		sliders.rollerComponent = wheel.gameObject;
	}

	// The handlers a touch on the object calls when the finger goes down and when it lifts.
	static void Held(GameObject go, Object target, string down, string up)
	{
		Trigger(go, EventTriggerType.PointerDown, target, down);
		Trigger(go, EventTriggerType.PointerUp, target, up);
	}

	// A colour picker: the colour wheel (its picture a blank placeholder) showing the picked colour, and
	// OK and Cancel in a group the wheel locks while it is touched.
	static T Picker<T>(GameObject page, string name) where T : ModalDialog
	{
		var picker = Add<T>(page, name, typeof(CanvasGroup));
		var wheel = Add<ColorWheelReader>(picker.gameObject, "ColorWheel", typeof(Image));
		wheel.colorWheel = wheel.GetComponent<Image>();
		wheel.selectedColor = Add<Image>(picker.gameObject, "PickedColor");
		var buttons = Add<CanvasGroup>(picker.gameObject, "PickerButtons");
		Set(picker, "colorWheel", wheel);
		Set(picker, "buttonGroup", buttons);
		Set(picker, "okay", Button(buttons.gameObject, "PickerOK", "OK"));
		Set(picker, "cancel", Button(buttons.gameObject, "PickerCancel", "Cancel"));
		picker.gameObject.SetActive(false);
		return picker;
	}

	// The lights mode of one model, hidden: a colour button for each servo's light (numbered as the
	// robot numbers its servos) and the eyes (the module light), and the brain's four LEDs, which the
	// timeline keeps as its special PCB module.
	static PanelWrapper Lights(GameObject mode, string name, TextAsset config, ServoColorPicker servoPicker, LEDColorPicker ledPicker)
	{
		var panel = Add<PanelWrapper>(mode, name, typeof(CanvasGroup));
		var modules = new PelrolixConfig(config.text).modules;
		int servos = 0;
		for (int m = 0; m < modules.Length; m++)
		{
			for (int s = 0; s < modules[m].components.Count; s++)
			{
				LightButton3D light = null;
				if (modules[m].components[s] == COMPONENT.SERVO)
					light = Button(panel.gameObject, "ServoLight" + ++servos).gameObject.AddComponent<LightButton3D>();
				else if (modules[m].components[s] == COMPONENT.LED)
				{
					var eyes = Button(panel.gameObject, "Eyes").gameObject.AddComponent<EyesButton3D>();
					eyes.ledColorPicker = ledPicker;
					light = eyes;
				}
				if (light != null)
				{
					light.colorPicker = servoPicker;
					Place(light, m, s);
				}
			}
		}
		string[] brain = { "BrainBlue", "BrainRed", "BrainGreen", "BrainYellow" };
		for (int i = 0; i < brain.Length; i++)
			Place(Button(panel.gameObject, brain[i]).gameObject.AddComponent<PcbLEDButton3D>(), TimelineManager.SPECIAL_PCB_MODULE, i);
		panel.gameObject.SetActive(false);
		return panel;
	}

	static void Place(Component3D component, int module, int slot)
	{
		component.SC = largeSC;
		component.module = module;
		component.slot = slot;
	}

	// A 3D robot of one model, hidden: a part for each module of the model's configuration with its
	// servos (Servo3D, each with its light), light (LED3D) and wheels (Roller3D, turned by buttons held
	// down), numbered as the timeline numbers them, and the four effectors the handles move: the hands
	// move the arms' servos, the head's look and tilt its first and second servo. Its parts are 3D
	// objects in its own units, which the 3D camera shows as the main camera does: a handle dropped on
	// a part takes its effector there.
	static GameObject Robot(GameObject parent, string name, TextAsset config, Camera camera, List<GameObject> wheelButtons)
	{
		var robot = Add(parent, name, typeof(Animator), typeof(IK));
		robot.GetComponent<IK>().cameraIK = camera;
		var buttons = Add(robot, "WheelButtons");
		wheelButtons.Add(buttons);
		var modules = new PelrolixConfig(config.text).modules;
		var servos = new List<Servo3D>[modules.Length];
		for (int m = 0; m < modules.Length; m++)
		{
			// The timeline numbers the LEFT module 2 and the RIGHT module 0 (BrainModule.RegisterComponent).
			int number = modules[m].name.Contains("LEFT") ? 2 : modules[m].name.Contains("RIGHT") ? 0 : m;
			var part = Part(robot, modules[m].name, Vector3.zero);
			servos[number] = new List<Servo3D>();
			for (int s = 0; s < modules[m].components.Count; s++)
			{
				Component3D component = null;
				switch (modules[m].components[s])
				{
					case COMPONENT.SERVO:
						var servo = Part(part, "Servo" + (s + 1), Vector3.zero).AddComponent<Servo3D>();
						servo.led = Part(servo.gameObject, "ServoLight", Vector3.zero).AddComponent<Light>();
						servos[number].Add(servo);
						component = servo;
						break;
					case COMPONENT.LED:
						component = Part(part, "Light", Vector3.zero).AddComponent<LED3D>();
						break;
					case COMPONENT.ROLLER:
						var wheel = Part(part, "Wheel" + (s + 1), Vector3.zero).AddComponent<Roller3D>();
						string side = buttons.transform.childCount == 0 ? "Left" : "Right";
						wheel.forwardButton = WheelButton(buttons, side + "Forward", wheel, "ForwardButtonPressed", "ForwardButtonReleased");
						wheel.backwardButton = WheelButton(buttons, side + "Backward", wheel, "BackwardButtonPressed", "BackwardButtonReleased");
						component = wheel;
						break;
				}
				if (component != null)
					Place(component, number, s);
			}
		}
		// Arms hang from the shoulders, the head looks ahead with its pole to its left.
		Effector(robot, "LeftHand Effector", Effector3D.LOCATION.LEFT_HAND, servos[2].ToArray(), new Vector3(-100f, 380f, 20f), new Vector3(0f, -90f, 0f), Servo3D.AXIS.Z);
		Effector(robot, "RightHand Effector", Effector3D.LOCATION.RIGHT_HAND, servos[0].ToArray(), new Vector3(100f, 380f, 20f), new Vector3(0f, -90f, 0f), Servo3D.AXIS.Z);
		Effector(robot, "LookAt Effector", Effector3D.LOCATION.HEAD_LOOK, new[] { servos[4][0] }, new Vector3(0f, 420f, 20f), new Vector3(0f, 0f, 250f), Servo3D.AXIS.Y);
		Effector(robot, "Pole Effector", Effector3D.LOCATION.HEAD_TILT, new[] { servos[4][1] }, new Vector3(0f, 420f, 20f), new Vector3(-150f, 0f, 110f), Servo3D.AXIS.Z);
		robot.SetActive(false);
		return robot;
	}

	// A wheel button: held down, the wheel turns; its animator shows it pressed.
	static Animator WheelButton(GameObject parent, string name, Roller3D wheel, string pressed, string released)
	{
		var button = Button(parent, name);
		Held(button.gameObject, wheel, pressed, released);
		return button.gameObject.AddComponent<Animator>();
	}

	// An effector at the end of a chain of servos: their part at root, each next servo and the chain's
	// end a bone further, each servo turning about the axis. The kit's solver (the FinalIK stand-in)
	// turns them so that the end follows the effector.
	static void Effector(GameObject robot, string name, Effector3D.LOCATION location, Servo3D[] servos, Vector3 root, Vector3 bone, Servo3D.AXIS axis)
	{
		servos[0].transform.parent.localPosition = root;
		var bones = new List<Transform>();
		foreach (var servo in servos)
		{
			servo.axis = axis;
			if (bones.Count > 0)
			{
				servo.transform.SetParent(bones[bones.Count - 1], false);
				servo.transform.localPosition = bone;
			}
			bones.Add(servo.transform);
		}
		bones.Add(Part(bones[bones.Count - 1].gameObject, "End", bone).transform);
		var effector = Part(robot, name, bones[bones.Count - 1].position).AddComponent<Effector3D>();
		effector.location = location;
		effector.servos = servos;
		var ik = effector.gameObject.AddComponent<RootMotion.FinalIK.IK>();
		ik.target = effector.transform;
		ik.bones = bones.ToArray();
	}

	// The file menu (SaveAnimButton): its button opens the menu; Save asks for a file name, Load opens
	// the load page's animations, New starts the timeline anew. It stays usable over the page it locks.
	static SaveAnimButton AnimFileMenu(GameObject page, TimelineManager line)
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
		if (line.recordAudio != null)
			line.recordAudio.saveAnimButton = file.triggerButton;
		return file;
	}
}
