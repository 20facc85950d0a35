/*
 * A screen switcher reached through a static set by the most recent Awake. setScreen deactivates
 * every other listed screen and activates the requested one, but does nothing while BLE reports
 * that it is connecting.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
	public BluetoothLE BLE;
	public GameObject[] screens;
	static UIManager _instance = null;
	
	public static UIManager Instance { get { return _instance; } }
	
	void Awake () {
		_instance = this;
	}
	
	public void setScreen(GameObject screen){
		
		if (null != BLE && BLE.getConnecting ())
			return;
		
		bool found = false;
		for (int i = 0; i < screens.Length; ++i) {
			if (screen != screens [i]) {
				if (screens [i].activeSelf)
					screens [i].SetActive (false);
			} else
				found = true;
		}
		
		// A screen that is not in the list is still activated after the error is logged, with all
		// listed screens already off.
		if (!found)
			Debug.LogError ("UIManager screen not found: " + screen.transform.name);
		
		if (!screen.activeSelf)
			screen.SetActive (true);
	}
}
