/*
 * Flips a modal panel between decisions and output modes when its button is clicked, updating the
 * button's look, tracking the current mode and broadcasting each change through modeSelected. The
 * click listener is attached in InitializePanel after the base panel setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class BBModeToggle : ModalDialog {

	public BBModeButton modeButton;

    private bool isOnBehavior = false;
	
	//Allow us to subscribe to the event when it fires
	 public EventDispatcher<ModeSelector.MODE> modeSelected = new EventDispatcher<ModeSelector.MODE>();
	 
	//Keeps track of the state of the ModeSelector
	ModeSelector.MODE currentMode = ModeSelector.MODE.DECISIONS;
	
	/// <summary>
	/// Only click toggles check this flag; direct SetMode calls ignore it.
	/// </summary>
	public bool canToggle = true;

    protected override void InitializePanel()
    {
        base.InitializePanel();

		modeButton.button.onClick.AddListener(ToggleMode);
	}


	/// <summary>
	/// For example, a click in DECISIONS calls SetMode(OUTPUT), and any unexpected mode falls back
	/// to DECISIONS.
	/// </summary>
	void ToggleMode() {
        if(canToggle == false) return;

        switch(currentMode) {
            case ModeSelector.MODE.DECISIONS:
                SetMode(ModeSelector.MODE.OUTPUT);
            break;
            case ModeSelector.MODE.OUTPUT:
            	SetMode(ModeSelector.MODE.DECISIONS);
            break;
            default:
            Debug.Log("In Default");
            	SetMode(ModeSelector.MODE.DECISIONS);
            break;
        }
    }


     public void SetMode(ModeSelector.MODE mode) {
        switch(mode) { 
            case ModeSelector.MODE.DECISIONS:
				SetToDecisionsMode();
            break;
            case ModeSelector.MODE.OUTPUT:
            	SetToOutputsMode();
            break;
            // Other modes leave currentMode unchanged, yet the event below still fires with the
            // previous mode.
            default:
            break;
        }
        //Fire event so subscribers can do their thing
        modeSelected.FireEvent(currentMode);
    }
	

	void SetToDecisionsMode() {
		modeButton.SetToInputs();
		currentMode = ModeSelector.MODE.DECISIONS;
	}

	void SetToOutputsMode() {
		modeButton.SetToOutputs();
		currentMode = ModeSelector.MODE.OUTPUT;
	}

}
