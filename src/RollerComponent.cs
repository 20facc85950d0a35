/*
 * Records a hold-to-drive control for one slot. Pressing a direction toggle subscribes Tick to the
 * timeline, so every tick stores the held direction as a frame event; releasing unsubscribes and
 * stores a final STOP. Each change also sends the toggle states through setMoveLeft for slot 0 and
 * setMoveRight otherwise. During playback RestoreState sets the toggles from recorded events
 * unless a finger is down.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;



public class RollerComponent : ModuleComponent {



	public enum DIRECTION{

		BACKWARD = -1,

		STOP = 0,

		FORWARD = 1

	}



	public Toggle forwardButton;

	public Toggle backwardButton;

	private bool fingerDown = false;

	private DIRECTION direction = DIRECTION.STOP;

	/// <summary>
	/// Last frame Tick recorded during the current hold, or -1 when there is none, so that the
	/// release can write STOP at that frame.
	/// </summary>
	private int lastFrame = -1;



	private void PrepEvents(bool pressed){

		if(pressed){

			timeline.timelineTick.AddListener(Tick);



			print("pressed " + slot + " " + direction);



			string camDes = string.Empty;

			if(slot == 0){

				if(direction == DIRECTION.FORWARD){

					camDes = "LeftUpUp";    		

				}else{

					camDes = "RightUpDn";

				}

			}else{

				if(direction == DIRECTION.FORWARD){

					camDes = "LeftBmUp";    		

				}else{

					camDes = "RightBmDn";

				}

			}



			SwrveManager.Instance.SendEvent("Motion Slider|Feet|Feet", new Dictionary<string, string>{

				{"FootDir", camDes}

			});

		}else{

			// Cleared before the final Tick so the frame written on release carries STOP; for
			// example, a hold last ticked at frame 40 ends with STOP stored at frame 40.
			direction = DIRECTION.STOP;



			timeline.timelineTick.RemoveListener(Tick);

			if(lastFrame >= 0){

				Tick(lastFrame);

				lastFrame = -1;

			}

		}



		fingerDownEvent.FireEvent(pressed);



		fingerDown = pressed;

		SetControls();

	}



	private void SetControls(){

		if(slot == 0){

			SC.setMoveLeft(forwardButton.isOn, backwardButton.isOn);

		}else{

			SC.setMoveRight(forwardButton.isOn, backwardButton.isOn);

		}

	}



	public void ForwardButtonPressed(){

		direction = DIRECTION.FORWARD;

		backwardButton.isOn = false;



		forwardButton.isOn = true;



		PrepEvents(true);

	}



	public void ForwardButtonReleased(){

		backwardButton.isOn = false;

		forwardButton.isOn = false;



		PrepEvents(false);

	}



	public void BackwardButtonPressed(){

		direction = DIRECTION.BACKWARD;

		backwardButton.isOn = true;



		forwardButton.isOn = false;



		PrepEvents(true);

	}



	public void BackwardButtonReleased(){

		backwardButton.isOn = false;

		forwardButton.isOn = false;



		PrepEvents(false);

	}



	public override void ColorModeToggle(bool colorMode) {

		forwardButton.interactable = !colorMode;

		backwardButton.interactable = !colorMode;

	}



	public override void RestoreState(FrameEvent frameEvent){

		RollerFrameEvent rf = frameEvent as RollerFrameEvent;



		if(rf == null){

			Debug.LogWarning("sent non RollerFrameEvent to RestoreState method");

			return;

		}



		// A held button wins over playback, so recorded events don't undo the user's press.
		if(fingerDown){

			return;

		}



		switch(rf.direction){

		case DIRECTION.FORWARD:

			forwardButton.isOn = true;

			backwardButton.isOn = false;

			break;

		case DIRECTION.BACKWARD:

			forwardButton.isOn = false;

			backwardButton.isOn = true;

			break;

		case DIRECTION.STOP:

			forwardButton.isOn = false;

			backwardButton.isOn = false;

			break;

		}



		SetControls();

	}

	

	public override void Tick(int frame){

		lastFrame = frame;



		RollerFrameEvent rf = new RollerFrameEvent();

		rf.direction = direction;



		timeline.InsertFrameEvent(rf, frame, module, slot);

	}

}
