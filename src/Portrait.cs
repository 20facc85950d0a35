/*
 * Every frame, shows the blocker while the device reports either portrait orientation and hides it
 * otherwise.
 */
using UnityEngine;

public class Portrait : MonoBehaviour {
	public GameObject blocker;

	void Update () {
		blocker.SetActive(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown || Input.deviceOrientation == DeviceOrientation.Portrait);
	}
}
