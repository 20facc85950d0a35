// Stand-in for the native iPhoneSpeaker plug-in: prints where the sound would be routed.
using UnityEngine;

public static class iPhoneSpeaker
{
	public static void ForceToSpeaker(bool toSpeaker)
	{
		Debug.Log("[audio] route " + (toSpeaker ? "speaker" : "default"));
	}
}
