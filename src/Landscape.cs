/*
 * Shows the blocker every frame while the device is held in either landscape orientation.
 */
using UnityEngine;

public class Landscape : MonoBehaviour {

	public GameObject blocker;

	void Update () 
	{
		blocker.SetActive(Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight);
	}
}
