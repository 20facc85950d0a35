/*
 * When a microphone exists, starts then ends recording on the default device, then calls
 * iPhoneSpeaker.ForceToSpeaker(false).
 */
using UnityEngine;

public class AudioSetting : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Debug.Log ("start open : " + Microphone.devices.Length);
		if (Microphone.devices.Length > 0) {
			Microphone.Start (null, true, 60, 44100); 
			Microphone.End (null);
			iPhoneSpeaker.ForceToSpeaker (false);
		}
	}
	
}
