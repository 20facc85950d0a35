/*
 * Records microphone audio while the button is held and copies it into the shared
 * TimelineManager.samples buffer, starting at the timeline's current frame. Pressing starts a
 * looping microphone clip, locks the save and play buttons, and subscribes Tick to the timeline
 * tick. Releasing stops the microphone, copies the held span, redraws the waveform, and unlocks
 * the buttons.
 */
using System;
using OldMoatGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RecordAudioButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public TimelineManager timeline;
	public Button saveAnimButton;
	private Button button;
	public Button playButton;
	/// <summary>
	/// Fires true on press and false on release.
	/// </summary>
	public EventDispatcher<bool> fingerDownEvent = new EventDispatcher<bool>();
    public GameObject micNotEnabledPopup;

    private bool micConnected;
    private int minFreq;
    private int maxFreq;
    private float[] samples = new float[2646000];
    private int startFrame;
    private DateTime startTime;
    private DateTime endTime;

    void OnDisable()
	{
		// Keeps the save button from staying locked if the object is disabled mid-press.
		saveAnimButton.interactable = true;
	}

	void Start()
    {
		button = GetComponent<Button>();
        //check if the device has a mic
        if (Microphone.devices.Length <= 0)
        {
            Debug.LogWarning("Microphone not connected!");
        }
        else
        {
            micConnected = true;
            Microphone.GetDeviceCaps(null, out minFreq, out maxFreq);//Gets the frequency of the device
            // When both values are zero, 44100 is used; otherwise the device maximum is capped at
            // 44100.
            if (minFreq == 0 && maxFreq == 0)
            {
                maxFreq = 44100;
            }
            else
            {
                maxFreq = Mathf.Min(maxFreq, 44100);
            }
        }
    }

    public void OnPointerDown(PointerEventData data)
	{
        saveAnimButton.interactable = false;
        if ((playButton != null)) playButton.interactable = false;
        startFrame = timeline.currentFrame;
        //adjust to include dead zeroth frame.
        if (startFrame < 0)
        {
            startFrame = 0;
        }
        // Covers the no-microphone case, where Start left maxFreq at zero.
        if (maxFreq <= 0)
        {
            maxFreq = 44100;
        }
        startTime = DateTime.Now;
        iPhoneSpeaker.ForceToSpeaker(true);
        try
        {
            timeline.goAudioSource.clip = Microphone.Start(null, true, 60, maxFreq);
			iPhoneSpeaker.ForceToSpeaker(true);
            //gets called every time we pass a frame
            timeline.timelineTick.AddListener(Tick);
            fingerDownEvent.FireEvent(true);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

    }

    public void OnPointerExit(PointerEventData data)
    {
        
    }

    public void OnPointerUp(PointerEventData data)
    {
		Microphone.End(null);
		iPhoneSpeaker.ForceToSpeaker(false);
        endTime = DateTime.Now;
        if (TutorialManager.ACTIVE) TutorialManager.instance.ProgressToNext(name);
        // Sized for the whole timeline: the rate times the timeline's length in seconds.
        var clip = new float[maxFreq * TimelineManager.MAX_FRAMES / TimelineManager.FRAMES_PER_SECOND];//Creates array the size of the clip
        if (timeline.goAudioSource.clip != null)
        {
            timeline.goAudioSource.clip.GetData(clip, 0);

            // Converts the start frame to a sample offset, e.g. frame 60 at 44100 Hz and 30 frames
            // per second gives 88200.
            var startindex = startFrame * maxFreq / TimelineManager.FRAMES_PER_SECOND;
            var delta = endTime - startTime;
            // This is a sample count, not an index: the wall-clock hold time times the rate, e.g.
            // 2.5 s at 44100 gives 110250.
            var lastindex = (int)((float)delta.TotalMilliseconds / 1000 * maxFreq);
            // Trims the count so the copy ends at the buffer's end.
            if (startindex + lastindex > TimelineManager.samples.Length)
            {
                lastindex += (TimelineManager.samples.Length - (startindex + lastindex));
            }
            Array.Copy(clip, 0, TimelineManager.samples, startindex, lastindex);
            timeline.timelineGraph.DrawSound(TimelineManager.samples, TimelineManager.FREQUENCY);
        }
        timeline.Audio = true;
        timeline.timelineTick.RemoveListener(Tick);
		fingerDownEvent.FireEvent(false);
        // The microphone clip is destroyed once its data has been copied.
        Destroy(timeline.goAudioSource.clip);
        Resources.UnloadUnusedAssets();
        saveAnimButton.interactable = true;
        if ((playButton != null)) playButton.interactable = true;
        SwrveManager.Instance.SendEvent("Rag Doll|Record Voice|Record");

    }

    public void Tick(int frame)
    {
        // Each frame the timeline passes while recording gets a ServoFrameEvent inserted at it.
        var f = new ServoFrameEvent();
        timeline.InsertFrameEvent(f, frame, 0, 3);
    }
}
