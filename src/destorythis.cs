/*
 * Destroys its GameObject timer seconds after Start, which is two seconds by default.
 */
using UnityEngine;

public class destorythis : MonoBehaviour {

	public float timer = 2.0f;

	void Start () {

		Destroy (gameObject, timer);
	}
	
	void Update () {

	}
}
