/*
 * Stops scaled time while enabled; disabling always sets it back to 1.
 */
using UnityEngine;

public class Pause : MonoBehaviour 
{	
	void OnEnable()
	{
		Time.timeScale = 0;
	}
	
	void OnDisable()
	{
		Time.timeScale = 1;
	}
}
