/*
 * Exposes one Inspector-assigned Camera for other components to read.
 */
using UnityEngine;

public class MeccCameraReference : MonoBehaviour {

	public Camera meccCamera;
}
