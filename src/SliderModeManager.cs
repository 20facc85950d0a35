/*
 * Builds the slider panel for the current robot. OnEnable creates one BrainModule per module
 * descriptor that has components and fills it with servo, LED or roller controls; OnDisable
 * destroys them and undoes the subscriptions. Frame events restored by the timeline are routed to
 * the matching component, and light mode changes are broadcast to every created control. Update
 * saves the BLE motor, update and write states once and forces them on, and OnDisable writes the
 * saved values back.
 */
using UnityEngine;




public class SliderModeManager : PanelWrapper{

	public ScriptControl SC;

	public LEDColorPicker colorPicker;

	public ServoColorPicker servoColorPicker;

	public RenameModuleDialog renameModuleDialog;

	public GameObject brainModule;

	public GameObject ledComponent;

	public GameObject servoComponent;

	public GameObject rollerComponent;

	public RectTransform layoutParent;

	public TimelineManager timeline;



	protected bool isStateSet = false;

	protected bool motorState;

	protected bool updateState;

	protected bool writeState;

	private bool lightModeActive;

	private EventDispatcher<bool> lightModeToggleEvent = new EventDispatcher<bool>();

	/// <summary>
	/// Indexed by descriptor position, not packed; a descriptor with no component leaves its entry
	/// unassigned in that enable.
	/// </summary>
	private BrainModule[] modules = new BrainModule[8];



	public void LightsModeToggle(bool active){

		// avoid firing these listeners, if when inactive, this script is disabled and listeners are cleared, 

		// causing problems on reactivation

		if(!gameObject.activeInHierarchy){

			return;

		}

		lightModeActive = active;

		lightModeToggleEvent.FireEvent(lightModeActive);

	}



	private void OnDisable(){

		timeline.restoreFrame.RemoveListener(RestoreFrameEvent);



		lightModeToggleEvent.ClearListeners();



		foreach(Transform t in layoutParent){

			// Destroy takes effect at the end of the frame, so children can be removed while
			// looping over them.
			Destroy(t.gameObject);

		}



		// Restores only when Update actually saved the states during this enable.
		if(isStateSet){

			if(null != SC && null != SC.BLE){

				SC.BLE.setMotorState(motorState);

				SC.BLE.setUpdateState(updateState);

				SC.BLE.setWriteState(writeState);

			}

		}

	}



	private void RestoreFrameEvent(FrameEvent fe){

		if(fe.module < 0){

			return;

		}



		// Module indices 0 and 2 are swapped before lookup, so an event for module 0 goes to
		// modules[2]; other indices pass through unchanged.
		int module = fe.module;

		if(module == 2){

			module = 0;

		}else if(module == 0){

			module = 2;

		}



		ModuleComponent mc = modules[module].components[fe.slot];



		if(null != mc){

			mc.RestoreState(fe);

		}

	}



	private void OnEnable(){

		timeline.restoreFrame.AddListener(RestoreFrameEvent);



		ModuleDescriptor[] modDesc = PageManagerSingleton.Instance.currentPelrolix.modules;



		for(int i=0;i<modDesc.Length;++i){

			ModuleDescriptor md = modDesc[i];



			if(!md.ContainsComponent()){

				continue;

			}



			GameObject orbObj = GameObject.Instantiate(brainModule);

			orbObj.transform.SetParent(layoutParent, false);



			BrainModule bm = orbObj.GetComponent<BrainModule>();

			bm.SetModuleDescriptor(md);

			bm.SetTimeline(timeline);

			bm.renameModuleDialog = renameModuleDialog;



			GameObject cObj;

			for(int j=0;j<md.components.Count;++j){

				COMPONENT c = md.components[j];

				switch(c){

				case COMPONENT.NONE:

					// NONE slots still register null so that slot indices line up with the
					// descriptor; RestoreFrameEvent skips null entries.
					bm.RegisterComponent(null, j);

					break;

				case COMPONENT.SERVO:

					cObj = GameObject.Instantiate(servoComponent);

					ServoComponent sc = cObj.GetComponent<ServoComponent>();

					sc.colorPicker = servoColorPicker;

					lightModeToggleEvent.AddListener(sc.ColorModeToggle);

					sc.SC = SC;

					sc.servo = true;

					bm.RegisterComponent(sc, j);

					break;

				case COMPONENT.LED:

					cObj = GameObject.Instantiate(ledComponent);

					LEDComponent lc = cObj.GetComponent<LEDComponent>();

					lc.colorPicker = colorPicker;

					lightModeToggleEvent.AddListener(lc.ColorModeToggle);

					lc.SC = SC;

					lc.servo = false;

					bm.RegisterComponent(lc, j);

					break;

				case COMPONENT.ROLLER:

					cObj = GameObject.Instantiate(rollerComponent);

					ModuleComponent ro = cObj.GetComponent<ModuleComponent>();

					lightModeToggleEvent.AddListener(ro.ColorModeToggle);

					ro.SC = SC;

					ro.servo = false;

					bm.RegisterComponent(ro, j);

					break;

				}

			}

			modules[i] = bm;

		}



		// Reset so that Update saves the BLE states again after this enable.
		isStateSet = false;



		if(null != SC){

			SC.setServoIndex();

		}

	}



	private void Update(){

        // Waits for SC and its BLE to exist, then runs once per enable.
        if (!isStateSet && null != SC && null != SC.BLE)
        {

			motorState = SC.BLE.getMotorState();

			updateState = SC.BLE.getUpdateState();

			writeState = SC.BLE.getWriteState();



			SC.BLE.setMotorState(true);

			SC.BLE.setUpdateState(true);

			SC.BLE.setWriteState(true);



			isStateSet = true;

		}

	}

}
