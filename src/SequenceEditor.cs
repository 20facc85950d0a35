using System;
using UnityEngine;


/// <summary>
/// Plain serializable data with no behaviour; the fire time and duration fields are all in seconds,
/// and the message, audio, subtitle, animation and move fields name target objects by string.
/// </summary>
[Serializable]
public class SequenceEvent {
    public string eventName;    // Just appears in the editor window to help you distinguish the events
    public bool expanded;       // Is this event expanded in the editor window
    public bool playing;        // Used to turn this event on from the editor window for testing purposes
    /// <summary>
    /// An event's end time is fireTime plus duration, so an event firing at 2.5 with duration 4
    /// ends at 6.5.
    /// </summary>
    public float fireTime;      // In Seconds this sequence event triggers
    public float duration;      // In Seconds that sequence event plays for
    public bool durationAutoDetect; // Used in editor to auto detect duration based on audio and animations loading
    public string messageTarget;    // Object with function that will be called by SendMessage at start and end of event
    public string messageStartMethod;
    public string messageStartParams;
    public string messageEndMethod;
    public string messageEndParams;
    public AudioClip audio;         // Audio to play back during the sequence event
    public string audioSourceTarget;// Target object to playback the audio on an AudioSource 
    public bool audioLoop;          // Should the audio loop
    /// <summary>
    /// Stored separately from audioLoop, so a count can stay set while looping is switched off.
    /// </summary>
    public int audioLoopTimes;              // How many times this audio should loop
    public float audioEndDelay;    // Delay at the end of an audio clip before the next subtitle plays.  Only used with
                                    // Play Audio Loop Control set to 'Play Until Next Subtitle'
    public string subtitles;        // Subtitle English or Legacy TextID
    public string localeKey;        // Locale Key for Subtitles and other text
    public string subtitleTarget;
    public string subtitleMethod;
    public string animationName;// Name of the animation to playback
    public string animationTarget;  // The target game object with the animation component to playback the animation
    public string animationType;
    public bool animationBool;      // Changes the action executed in Animations 
    public bool playAnimWithAudio;// Should the animation playback along with any audio play back
    public string moveTarget;       // Target game object to move
    public float tweenDuration;     // How long should the movement tween take
};

/// <summary>
/// Rotations are stored as Vector3 values rather than quaternions, and fieldOfView is a whole
/// number.
/// </summary>
[System.Serializable]
public class CutsceneCamera {
	public string name;
	public int id;
    public Vector3 positionStart;
    public Vector3 rotationStart;
    public Vector3 positionEnd;
    public Vector3 rotationEnd;
    public int fieldOfView;
};

/// <summary>
/// Same start and end placement as CutsceneCamera but without a field of view, so the two types
/// cannot be swapped.
/// </summary>
[System.Serializable]
public class CutsceneActor {
	public string name;
	public int id;
    public Vector3 positionStart;
    public Vector3 rotationStart;
    public Vector3 positionEnd;
    public Vector3 rotationEnd;
};
