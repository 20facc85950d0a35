using UnityEngine;



/*

Parent class for each type of module component

*/



public class ModuleComponent : MonoBehaviour {

    public EventDispatcher<bool> fingerDownEvent = new EventDispatcher<bool>();



	[HideInInspector]

	public int module;

	[HideInInspector]

	public int slot;

	[HideInInspector]

	public ScriptControl SC;

	[HideInInspector]

	public bool servo;

	[HideInInspector]

	public TimelineManager timeline;



	/// <summary>
	/// Called once per timeline frame while the control is held, to write its current value into
	/// the timeline.
	/// </summary>
	public virtual void Tick(int frame){

		// this will be inherited

		Debug.Log("tick event: "+gameObject.name+" : "+frame);

	}



	public virtual void RestoreState(FrameEvent frameEvent){

		// called to restore control state after a frame event is processed

	}



	public virtual void ColorModeToggle(bool colorMode){

		// used to disable controls when light mode is toggled

	}

	

}
