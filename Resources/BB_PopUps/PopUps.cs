// The behaviour builder's pop-ups (BB_PopUps/...): the digits a node shows (ShowTimer, ShowCounter,
// ShowTimeOfDay) and each node's editor, with the controls its code reads and the buttons the user
// taps (their persistent listeners stand for the prefab's wiring).
using UnityEngine;
using UnityEngine.UI;

public static class BBPopUps
{
	[Prefab("BB_PopUps/ShowTimer")]
	static GameObject ShowTimer() { return BBNodes.Digits("ShowTimer", "SecondOnes", "SecondTens", "MinuteOnes", "MinuteTens"); }

	[Prefab("BB_PopUps/ShowCounter")]
	static GameObject ShowCounter() { return BBNodes.Digits("ShowCounter", "CountHundreds", "CountTens", "CountOnes"); }

	[Prefab("BB_PopUps/ShowTimeOfDay")]
	static GameObject ShowTimeOfDay() { return BBNodes.Digits("ShowTimeOfDay", "MinuteOnes", "MinuteTens", "HourOnes", "HourTens", "Compare"); }

	// A picker wheel (TextScroller or NumberScroller over a ScrollRectSnap) with items Value0..,
	// hidden until a digit is tapped; tapping an item picks it.
	static T Picker<T>(GameObject parent, string name, int count) where T : Component
	{
		var picker = Prefab.Add<T>(parent, name, typeof(ScrollRectSnap));
		var snap = picker.GetComponent<ScrollRectSnap>();
		var list = Prefab.Add<ScrollRect>(picker.gameObject, "List");
		list.content = Prefab.Add<RectTransform>(list.gameObject, "Items");
		for (int i = 0; i < count; i++)
			Prefab.Text(list.content.gameObject, "Value" + i, i.ToString("00"));
		Prefab.Set(snap, "scrollRect", list);
		Prefab.Set(snap, "panel", list.content);
		Prefab.Set(snap, "center", Prefab.Add<RectTransform>(picker.gameObject, "Center"));
		Prefab.Set(picker, "rectSnapper", snap);
		picker.gameObject.SetActive(false);
		return picker;
	}

	// A digit the user taps to pick its value: a button with its Text child.
	static Text Digit(GameObject parent, string name, Object target, string method)
	{
		return Prefab.Text(Prefab.Button(parent, name, target, method).gameObject, name + "Value", "00");
	}

	// Minutes and seconds (BBTimerDisplay) picked from one wheel.
	static BBTimerDisplay TimerDisplay(GameObject parent)
	{
		var display = Prefab.Add<BBTimerDisplay>(parent, "Time");
		Prefab.Set(display, "minutesText", Digit(display.gameObject, "Minutes", display, "ShowMinutesScroll"));
		Prefab.Set(display, "secondsText", Digit(display.gameObject, "Seconds", display, "ShowSecondsScroll"));
		Prefab.Set(display, "textScroll", Picker<TextScroller>(display.gameObject, "TimePicker", 60));
		return display;
	}

	[Prefab("BB_PopUps/TimerEditor")]
	static GameObject TimerEditor()
	{
		var editor = Prefab.Add<TimerEditor>(null, "TimerEditor");
		Prefab.Set(editor, "timerDisplay", TimerDisplay(editor.gameObject));
		Prefab.Button(editor.gameObject, "TimerDone", editor, "destroyThis");
		return editor.gameObject;
	}

	[Prefab("BB_PopUps/CounterEditor")]
	static GameObject CounterEditor()
	{
		var editor = Prefab.Add<CounterEditor>(null, "CounterEditor");
		var go = editor.gameObject;
		Prefab.Set(editor, "hundredsInput", Digit(go, "Hundreds", editor, "ShowHundredsNumScroll"));
		Prefab.Set(editor, "tensInput", Digit(go, "Tens", editor, "ShowTensNumScroll"));
		Prefab.Set(editor, "onesInput", Digit(go, "Ones", editor, "ShowOnesNumScroll"));
		Prefab.Set(editor, "numScroll", Picker<NumberScroller>(go, "DigitPicker", 10));
		editor.btn_destroyThis = Prefab.Button(go, "CounterDone");
		return go;
	}

	[Prefab("BB_PopUps/TextDisplayEditor")]
	static GameObject TextDisplayEditor()
	{
		var editor = Prefab.Add<TextDisplayEditor>(null, "TextDisplayEditor", typeof(DestroyOBJ));
		var input = Prefab.Add<InputField>(editor.gameObject, "DisplayText");
		input.onValueChanged.AddPersistentListener(editor, "UpdateText");
		Prefab.Set(editor, "m_inputField", input);
		Prefab.Set(editor, "scalableText", Prefab.Text(editor.gameObject, "Preview"));
		editor.GetComponent<DestroyOBJ>().deleteButton = Prefab.Button(editor.gameObject, "TextDone");
		return editor.gameObject;
	}

	// The on-screen button's picture (BB_VisualButtons sprites) and colour.
	[Prefab("BB_PopUps/ButtonEditor")]
	static GameObject ButtonEditor()
	{
		var editor = Prefab.Add<ButtonEditor>(null, "ButtonEditor", typeof(Animator), typeof(DestroyOBJ));
		var go = editor.gameObject;
		Prefab.Set(editor, "panelAnimator", go.GetComponent<Animator>());
		string[] pictures = { "Circle", "Star", "Heart", "Arrow" };
		var sprites = new Sprite[pictures.Length];
		var images = Prefab.Add(go, "Pictures");
		for (int i = 0; i < pictures.Length; i++)
		{
			sprites[i] = (Sprite)Resources.Load("BB_VisualButtons/" + pictures[i], typeof(Sprite));
			var entry = Prefab.Add<BEButtonHelper>(images, "Picture" + pictures[i]);
			entry.gameObject.AddComponent<Button>().onClick.AddPersistentListener(entry, "OnClick");
			Prefab.Add(entry.gameObject, "Icon", typeof(Image));
			Prefab.Set(entry, "m_highlight", Prefab.Add(entry.gameObject, "Highlight"));
		}
		Prefab.Set(editor, "spritesToShow", sprites);
		Prefab.Set(editor, "imageContainer", images);
		string[] names = { "Black", "Red", "Green", "Blue", "Yellow" };
		Color[] colors = { Color.black, Color.red, Color.green, Color.blue, Color.yellow };
		var colorList = Prefab.Add(go, "Colors");
		for (int i = 0; i < colors.Length; i++)
		{
			var entry = Prefab.Add<Button>(colorList, "Color" + names[i]);
			var icon = Prefab.Add<BEButtonHelper>(entry.gameObject, "Icon", typeof(Image));
			icon.GetComponent<Image>().color = colors[i];
			entry.onClick.AddPersistentListener(icon, "OnClick");
			Prefab.Set(icon, "m_highlight", Prefab.Add(icon.gameObject, "Highlight"));
		}
		Prefab.Set(editor, "colorContainer", colorList);
		var done = Prefab.Button(go, "ButtonDone", editor, "Close");
		go.GetComponent<DestroyOBJ>().deleteButton = done;
		return go;
	}

	// The clock of a time-of-day check: hours and minutes from a number wheel, the comparison and
	// AM/PM from a text wheel.
	[Prefab("BB_PopUps/TimeOfDayEditor")]
	static GameObject TimeOfDayEditor()
	{
		var editor = Prefab.Add<TimeOfDayEditor>(null, "TimeOfDayEditor");
		var go = editor.gameObject;
		editor.TimerName = Prefab.Add<InputField>(go, "TimeOfDayName");
		var clock = Prefab.Add<BBClockDisplay>(go, "Clock");
		Prefab.Set(clock, "hoursText", Digit(clock.gameObject, "Hours", clock, "ShowHoursNumScroll"));
		Prefab.Set(clock, "minutesText", Digit(clock.gameObject, "ClockMinutes", clock, "ShowMinutesNumScroll"));
		Prefab.Set(clock, "displayText", Digit(clock.gameObject, "Rule", clock, "ShowDisplayRule"));
		Prefab.Set(clock, "ampmText", Digit(clock.gameObject, "AmPm", clock, "ShowAMPM"));
		Prefab.Set(clock, "numScroll", Picker<NumberScroller>(clock.gameObject, "ClockPicker", 13));
		Prefab.Set(clock, "textScroll", Picker<TextScroller>(clock.gameObject, "RulePicker", 3));
		Prefab.Set(editor, "clockDisplay", clock);
		editor.btn_destroyThis = Prefab.Button(go, "TimeOfDayDone");
		return go;
	}

	// The speed steps (BBSpeedToggle): tapping steps to the next speed.
	static BBSpeedToggle Speed(GameObject parent)
	{
		var speed = Prefab.Add<BBSpeedToggle>(parent, "Speed");
		var button = Prefab.Button(speed.gameObject, "SpeedStep");
		Prefab.Set(speed, "button", button);
		Prefab.Set(speed, "speedText", Prefab.Text(button.gameObject, "SpeedValue"));
		return speed;
	}

	// The servo picker (BBServoDisplay or BBServoLightEditor, its servoTemplate): one button per
	// servo of the robot, copied from the template.
	static void ServoPicker(GameObject editor, Component picker)
	{
		var template = Prefab.Button(Prefab.Add(editor, "Servos"), "ServoTemplate");
		Prefab.Text(template.gameObject, "Label");
		template.gameObject.SetActive(false);
		Prefab.Set(picker, "servoTemplate", template);
	}

	// An output's servo picker, angle (ServoArcSlider) and speed.
	[Prefab("BB_PopUps/OutputServoEditor")]
	static GameObject OutputServoEditor()
	{
		var editor = Prefab.Add<OutputServoEditor>(null, "OutputServoEditor", typeof(BBServoDisplay));
		var go = editor.gameObject;
		ServoPicker(go, go.GetComponent<BBServoDisplay>());
		editor.angleUI = Angle(go);
		Prefab.Set(editor, "speedToggle", Speed(go));
		editor.quitButton = Prefab.Button(go, "ServoDone");
		return go;
	}

	// A servo trigger's check: the servo, "higher than" or "lower than" (tap Operator) an angle.
	[Prefab("BB_PopUps/ServoInputDialog")]
	static GameObject ServoInputDialog()
	{
		var dialog = Prefab.Add<ServoInputDialog>(null, "ServoInputDialog", typeof(BBServoDisplay));
		var go = dialog.gameObject;
		ServoPicker(go, go.GetComponent<BBServoDisplay>());
		var angle = Angle(go);
		Prefab.Set(angle, "angleFill", Prefab.Add<BBServoAngleFill>(angle.gameObject, "Fill"));
		Prefab.Set(dialog, "arcSlider", angle);
		var op = Prefab.Button(go, "Operator", dialog, "ToggleLogicOp");
		Prefab.Set(dialog, "operatorImage", op.GetComponent<Image>());
		Prefab.Set(dialog, "greaterThanSprite", Resources.Load("BB_PopUps/GreaterThan", typeof(Sprite)));
		Prefab.Set(dialog, "lessThanSprite", Resources.Load("BB_PopUps/LessThan", typeof(Sprite)));
		dialog.quitButton = Prefab.Button(go, "ServoCheckDone", dialog, "CloseWindow");
		return go;
	}

	// Loaded by the servo trigger's dialog, which uses nothing of it.
	[Prefab("BB_PopUps/ServoInput")]
	static GameObject ServoInput() { return Prefab.Add(null, "ServoInput", typeof(ServoInput)); }

	static ServoArcSlider Angle(GameObject parent)
	{
		var angle = Prefab.Add<ServoArcSlider>(parent, "Angle");
		var arc = Prefab.Add(angle.gameObject, "Arc");
		Prefab.Add(arc, "AngleCenter");
		Prefab.Add(arc, "AnglePointA").transform.localPosition = new Vector3(0f, 100f, 0f);
		Prefab.Set(angle, "angleBackground", arc);
		var slider = Prefab.Add<Slider>(angle.gameObject, "AngleSlider");
		slider.minValue = -90f;
		slider.maxValue = 90f;
		slider.wholeNumbers = true;
		slider.onValueChanged.AddPersistentListener(angle, "OnSliderChange");
		Prefab.Set(angle, "angleSlider", slider);
		Prefab.Set(angle, "angleText", Prefab.Text(angle.gameObject, "AngleValue"));
		Prefab.Set(angle, "sliderDisplayHandle", Prefab.Add(angle.gameObject, "Handle").transform);
		return angle;
	}

	// The two wheels' directions (sliders -1 back, 0 stop, 1 forward), the speed and how long.
	[Prefab("BB_PopUps/OutputMotorEditor")]
	static GameObject OutputMotorEditor()
	{
		var editor = Prefab.Add<OutputMotorEditor>(null, "OutputMotorEditor");
		var go = editor.gameObject;
		foreach (var side in new[] { "MotorRight", "MotorLeft" })
		{
			var input = Prefab.Add<OutputMotorInput>(go, side);
			var slider = Prefab.Add<Slider>(input.gameObject, side + "Direction");
			slider.minValue = -1f;
			slider.maxValue = 1f;
			slider.wholeNumbers = true;
			slider.onValueChanged.AddPersistentListener(input, "OnSliderChange");
			Prefab.Set(input, "motorSlider", slider);
		}
		Prefab.Set(editor, "speedToggle", Speed(go));
		Prefab.Set(editor, "timer", TimerDisplay(go));
		editor.quitButton = Prefab.Button(go, "MotorDone");
		return go;
	}

	// A servo-light node's editor: the kind of light (servos, eyes, brain LEDs) and, once one is
	// picked, its editor: a colour for each servo, the eye colour and fade, the brain LEDs on or off.
	[Prefab("BB_PopUps/OutputLightEditor")]
	static GameObject OutputLightEditor()
	{
		var editor = Prefab.Add<BBLightEditor>(null, "OutputLightEditor");
		var go = editor.gameObject;
		Prefab.Set(editor, "servoBtn", Prefab.Button(go, "ServoLights", editor, "ShowServoLightEditor").gameObject);
		Prefab.Set(editor, "eyeBtn", Prefab.Button(go, "EyeLights", editor, "ShowEyeLightEditor").gameObject);
		Prefab.Set(editor, "mecBtn", Prefab.Button(go, "BrainLights", editor, "ShowMeccabrainLightEditor").gameObject);
		Prefab.Set(editor, "minimalView", Prefab.Text(go, "PickALight", "Servo lights, eyes or brain LEDs").gameObject);
		var full = Prefab.Add(go, "LightView");
		Prefab.Set(editor, "fullView", full);
		var servos = Prefab.Add<BBServoLightEditor>(full, "ServoLightEditor");
		ServoPicker(servos.gameObject, servos);
		string[] names = { "Red", "Green", "Blue", "Yellow", "White", "Off" };
		Color[] colors = { Color.red, Color.green, Color.blue, Color.yellow, Color.white, Color.black };
		var buttons = new Button[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			buttons[i] = Prefab.Button(servos.gameObject, "Light" + names[i]);
			buttons[i].GetComponent<Image>().color = colors[i];
		}
		Prefab.Set(servos, "colorButtons", buttons);
		Prefab.Set(editor, "servoLightEditor", servos);
		Prefab.Set(editor, "eyeLightEditor", EyeEditor(full));
		Prefab.Set(editor, "meccabrainLightEditor", BrainLightEditor(full));
		foreach (Transform view in full.transform)
			view.gameObject.SetActive(false);
		Prefab.Button(go, "LightDone", editor, "CloseWindow");
		return go;
	}

	// The eye colour (ColorWheelReader: the colour under the finger) and its fade time in seconds.
	static eyeLightEditor EyeEditor(GameObject parent)
	{
		var eyes = Prefab.Add<eyeLightEditor>(parent, "EyeLightEditor");
		eyes.fadeSlider = Prefab.Add<Slider>(eyes.gameObject, "Fade");
		eyes.fadeSlider.maxValue = 7f;
		eyes.fadeSlider.wholeNumbers = true;
		eyes.WheelImage = Prefab.Add<ColorWheelReader>(eyes.gameObject, "ColorWheel", typeof(Image));
		eyes.WheelImage.colorWheel = eyes.WheelImage.GetComponent<Image>();
		eyes.WheelImage.selectedColor = Prefab.Add<Image>(eyes.gameObject, "SelectedColor");
		return eyes;
	}

	// The four brain LEDs (MecaBrainLed: tap to turn on or off), in the order blue, red, green, yellow.
	static BBMeccabrainLightEditor BrainLightEditor(GameObject parent)
	{
		var lights = Prefab.Add<BBMeccabrainLightEditor>(parent, "BrainLightEditor");
		lights.LedsPanel = Prefab.Add(lights.gameObject, "BrainLeds");
		foreach (var color in new[] { "Blue", "Red", "Green", "Yellow" })
			Prefab.Add(lights.LedsPanel, "Led" + color, typeof(Image), typeof(Button), typeof(MecaBrainLed));
		return lights;
	}

	[Prefab("BB_PopUps/EyeLightEditor")]
	static GameObject EyeLightEditor()
	{
		var eyes = EyeEditor(null);
		eyes.gameObject.AddComponent<DestroyOBJ>().deleteButton = Prefab.Button(eyes.gameObject, "EyeLightDone");
		return eyes.gameObject;
	}

	// The brain LEDs of a brain-LED output or the buttons a brain-button trigger waits for.
	[Prefab("BB_PopUps/MeccabrainEditor")]
	static GameObject MeccabrainEditor()
	{
		var editor = Prefab.Add<MecaBrainSaveVariables>(null, "MeccabrainEditor", typeof(DestroyOBJ));
		Prefab.Set(editor, "mbLightEditor", BrainLightEditor(editor.gameObject));
		editor.GetComponent<DestroyOBJ>().deleteButton = Prefab.Button(editor.gameObject, "BrainDone");
		return editor.gameObject;
	}

	// What a playing behaviour shows: a text output's text (tap it to go on), an on-screen button
	// (its BB_VisualButtons picture; tap it to fire its trigger) and the time-of-day clocks.
	[Prefab("BB_PopUps/TextDisplay")]
	static GameObject TextDisplay()
	{
		var display = Prefab.Add<TextDisplay>(null, "TextDisplay", typeof(Image), typeof(Button));
		Prefab.Set(display, "m_text", Prefab.Text(display.gameObject, "DisplayedText"));
		return display.gameObject;
	}

	[Prefab("BB_PopUps/VisualDisplayButton")]
	static GameObject VisualDisplayButton()
	{
		var button = Prefab.Add<VisualDisplayButton>(null, "VisualButton", typeof(Image), typeof(Button));
		Prefab.Set(button, "m_image", button.GetComponent<Image>());
		return button.gameObject;
	}

	[Prefab("BB_PopUps/TimeOfDayDisplay")]
	static GameObject TimeOfDayDisplay()
	{
		var display = Prefab.Add<TimeOfDayDisplay>(null, "TimeOfDayDisplay");
		string[] clocks = { "m_clockDisplay", "m_secondClockDisplay", "m_elseClockDisplay" };
		for (int i = 0; i < clocks.Length; i++)
		{
			var clock = Prefab.Add<BBClockDisplay>(display.gameObject, "Clock" + (i + 1));
			foreach (var part in new[] { "hoursText", "minutesText", "displayText", "ampmText" })
				Prefab.Set(clock, part, Prefab.Text(clock.gameObject, part.Replace("Text", "")));
			clock.gameObject.SetActive(i == 0);
			Prefab.Set(display, clocks[i], clock);
		}
		Prefab.Set(display, "m_skipButton", Prefab.Button(display.gameObject, "SkipTime"));
		return display.gameObject;
	}
}
