/*
 * Binds one servo slider and colour button to the timeline. While the slider is held, each
 * timeline tick records its angle, and on release the final angle is recorded and an analytics
 * event is sent. A colour chosen in the picker is recorded with the current angle. RestoreState
 * applies recorded colour and angle to the robot through SC, and it also moves the slider unless
 * the slider is being held. ColorModeToggle switches between angle editing and colour editing.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;



public class ServoComponent : ModuleComponent {

    public Slider slider;

    public Button button;

    public Image[] colorFill;

    public Sprite sliderNormal;

    public Sprite sliderRecording;

	[HideInInspector]

	public ServoColorPicker colorPicker;

	private bool fingerDown = false;



	private Color _color = Color.white;

	public Color color{

		get{

			return _color;

		}



		private set{

			_color = value;



			for(int i=0;i<colorFill.Length;++i){

				// Each fill keeps its own alpha; only the RGB values come from the new colour.
				value.a = colorFill[i].color.a;

				colorFill[i].color = value;

			}

		}

	}



	private void Awake(){

		slider.minValue = -90;

		slider.maxValue = 90;

		button.onClick.AddListener(OnClick);

	}



	private void OnClick(){

		colorPicker.Restore(color);

		colorPicker.dialogSuccess.AddListener(PickerResult);

		colorPicker.Show(true);

	}



	public void OnPointerDown(){

		timeline.timelineTick.AddListener(Tick);



		fingerDownEvent.FireEvent(true);



		fingerDown = true;

	}



	public void OnPointerUp(){

		timeline.timelineTick.RemoveListener(Tick);
		fingerDownEvent.FireEvent(false);
		fingerDown = false;

		// Records the value at release, so the last position is stored even if no tick fell after
		// the final move.
		Tick(timeline.currentFrame);

		if (BluetoothLE.instance.IsDrone ()) {
			return;
		}

		string swrveString = "Motion Slider|";

		string swrveDesc = "Slider";

		string swrveSlot = string.Empty;



		// Modules 0, 1 and 2 get a label. Any other module sends the prefix alone with an empty
		// slot value, as do unlisted slots.
		switch (module) {

		case 0: // Brain 1 = Left Arm

			swrveString += "Left Arm|Left";



			if (slot == 0) {

				swrveSlot = "Top";

			} else if (slot == 1) {

				swrveSlot = "Mid";

			} else if (slot == 2) {

				swrveSlot = "Bottom";

			}

			break;

		case 1: // Brain 2 = Head

			swrveString += "Head|Head";



			if (slot == 0) {

				swrveSlot = "Top";

			} else if (slot == 1) {

				swrveSlot = "Bottom";

			}

			break; 

		case 2: // Brain 3 = right arm

			swrveString += "Right Arm|Right";



			if (slot == 0) {

				swrveSlot = "Top";

			} else if (slot == 1) {

				swrveSlot = "Mid";

			} else if (slot == 2) {

				swrveSlot = "Bottom";

			}

			break; 

		}



		if (swrveSlot == "Mid") {
			// G2 and G5 don't have the mid arm sliders
			if (BluetoothLE.instance.robotType == 2 || BluetoothLE.instance.robotType == 5) {
				swrveSlot = "Bottom";
			}
		}



		SwrveManager.Instance.SendEvent (swrveString, new Dictionary<string, string> {

			{swrveDesc,  swrveSlot}

		});

	}



	private void PickerResult(bool success, object result){

		if(!success){

			return;

		}



		color = (Color) result;



		ServoFrameEvent sf = new ServoFrameEvent();

		sf.angle = slider.value;

		sf.color = color;



		timeline.InsertFrameEvent(sf, timeline.currentFrame, module, slot);

	}



	public override void ColorModeToggle(bool colorMode){

		if(colorMode){

			slider.interactable = false;

			button.gameObject.SetActive(true);

		}else{

			slider.interactable = true;

			button.gameObject.SetActive(false);

		}

	}
    public override void RestoreState(FrameEvent frameEvent){

		ServoFrameEvent sf = frameEvent as ServoFrameEvent;



		if(sf == null){

			Debug.LogWarning("sent non ServoFrameEvent to RestoreState method");

			return;

		}



		if(sf.color != null){

			color = sf.currentColor;



			SC.setServoColor(sf.module, sf.slot, color);

		}



		// Robot output is updated even while the slider is held; only the slider itself is left
		// alone then.
		if(sf.angle != null){

			SC.setServo(sf.module, sf.slot, sf.angle.Value);

		}



		if(fingerDown){

			return;

		}



		if(sf.angle != null){

			slider.value = sf.angle.Value;

		}

	}



	public override void Tick(int frame){

		ServoFrameEvent sf = new ServoFrameEvent();

		// Only the angle is set; the colour stays as a fresh ServoFrameEvent leaves it.
		sf.angle = slider.value;



		timeline.InsertFrameEvent(sf, frame, module, slot);

	}

}
