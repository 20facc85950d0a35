using UnityEngine;

public class StartUp : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
        // Starting and stopping the microphone once sets up the audio session before the output is
        // routed to the speaker.
        if (Microphone.devices.Length > 0)
        {
            if (Microphone.IsRecording(null))
            {
                Microphone.End(null);
            }

            Microphone.Start(null, true, 60, 44100);
            Microphone.End(null);

            // Forces audio through the speaker
            iPhoneSpeaker.ForceToSpeaker(false);
        }
	}
}
