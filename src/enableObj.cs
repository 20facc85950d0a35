/*
 * Mirrors this component's state onto every listed object: enabling turns them all on, and
 * disabling turns them all off.
 */
using UnityEngine;
 
public class enableObj : MonoBehaviour {

	public GameObject[] objects = new GameObject[0];

	public void OnEnable() {
		foreach (GameObject g in objects) {
			g.SetActive (true);
		}
	}
	
	public void OnDisable() {
		foreach (GameObject g in objects) {
			g.SetActive (false);
		}
	}
}
