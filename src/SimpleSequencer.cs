/*
 * Plays a SequenceManager asset as a timed cutscene, one frame at a time. Play sets currentFrame
 * from startFrame and calls NextFrame, which finds the frame's shot and starts FireFrame plus one
 * FireEvent coroutine per event. FireFrame places the shot's cameras, actors and props, then waits
 * out the duration. FireEvent sends messages, plays audio, drives an Animator, forwards subtitles
 * and tweens an actor, finding objects by name in the parallel name and object lists. Finished
 * advances to the next frame or calls Stop after the last one. Coroutines call Finished only while
 * currentFrame still equals the frame they captured.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* 
 * Basic sequencer script to play through a SequenceManager asset. This script can be used as a base for sequences that play sequenceManager assets
 */

public class SimpleSequencer : MonoBehaviour
{
    //Sequence Settings
    public bool playOnStart = true;
    /// <summary>
    /// Seconds PlayDelay waits before calling Play, used only when playOnStart is set.
    /// </summary>
    public float delayOnStart = 0.5f;
    /// <summary>
    /// 1-based: Play sets currentFrame to startFrame - 1, so the value 1 starts at Sequence[0] and
    /// 3 starts at Sequence[2].
    /// </summary>
    public int startFrame = 1;

    //Sequence Assets
    public SequenceManager sequenceDataAsset;
    /// <summary>
    /// Parallel to AssetNamesList: GetAsset returns AssetObjectList[i] for the index i whose name
    /// matches, so both lists must stay in the same order.
    /// </summary>
    public List<GameObject> AssetObjectList;
    /// <summary>
    /// Parallel to EventAssetNamesList: CheckForEventAsset returns an index into this list.
    /// </summary>
    public List<GameObject> EventObjectList;

    //Path Points needed for NavigationController navigation
    public List<Vector3> pathPointsList = new List<Vector3>();
    /// <summary>
    /// When a name appears more than once, GetAsset keeps looping and returns the object for the
    /// last match.
    /// </summary>
    [SerializeField]
    public List<string> AssetNamesList;
    /// <summary>
    /// Unlike AssetNamesList, the first matching name wins here, because CheckForEventAsset breaks
    /// on the first hit.
    /// </summary>
    [SerializeField]
    public List<string> EventAssetNamesList;

    public int mainCameraIndex;
    //for NavigationController navigation
    public Vector3[] pathPoints;

    //Runtime Info
    public float totalDuration;
    /// <summary>
    /// 0-based index into sequenceDataAsset.Sequence; log messages print it plus one.
    /// </summary>
    public int currentFrame;
    /// <summary>
    /// Set by NextFrame from the frame's shotName; SetupShot and GetShotActor read it.
    /// </summary>
    public ShotElement currentShot;
    public bool playing;
    /// <summary>
    /// The coroutines poll this flag only around their waits. A WaitForSeconds that has already
    /// started keeps counting while paused.
    /// </summary>
    public bool paused;

    //GUI Debugging-----------------------------------
    public bool debugGUI = true;
    GUIStyle debugStyle;
    public bool debugConsole;
    /// <summary>
    /// 1-based frame number handed to SkipTo by the debug "Skip To" button.
    /// </summary>
    private int debugSlider = 1;

    //subtitles
    public SubtitleManager subtitleManager;

    //////////////////////////////// GAMEOBJECTS FOR SYSTEM MESSAGES /////////////
    GameObject m_lighting;

    void Start ()
    {
        // Found by name once at Start; Play switches it on if it is inactive.
        m_lighting = GameObject.Find("TempLightForPelrolix");
        if (playOnStart)
        {
            StartCoroutine(PlayDelay());
        }
    }

    //GUI GUTIL
    void OnGUI()
    {
        if (playing && debugGUI)
        {
            debugStyle = GUI.skin.GetStyle("TextArea"); 
            debugStyle.alignment = TextAnchor.UpperLeft;
            GUI.Label(new Rect(10, 10, 150, 20), "Frame: " + sequenceDataAsset.Sequence[currentFrame].frameName, debugStyle);
            GUI.Label(new Rect(10, 30, 150, 20), "Shot: " + sequenceDataAsset.Sequence[currentFrame].shotName, debugStyle);

            if (GUI.Button(new Rect(10,50,50,40), "Skip"))
            {
                // Stop already calls CompleteTutorial or EndConnection, depending on
                // TutorialManager.ACTIVE, and this line then calls CompleteTutorial again.
                Stop();
                TutorialManager.instance.CompleteTutorial();
            }

            if (paused)
            {
                if (GUI.Button(new Rect(60,50,50,40), "Resume"))
                {
                    Resume();
                }
            }
            else
            {
                if (GUI.Button(new Rect(60, 50, 50, 40), "Pause"))
                {
                    Pause();
                }
            }

            float max = sequenceDataAsset.Sequence.Count; 
            // The range is 0 to Sequence.Count, rounded to whole numbers. SkipTo treats the number
            // as 1-based: with 5 frames, 3 plays Sequence[2] and 5 plays the last frame.
            debugSlider = Mathf.RoundToInt(GUI.HorizontalSlider(new Rect(100, 95, 100, 20), debugSlider, 0, max));
            GUI.Label(new Rect(70, 90, 20, 20), debugSlider.ToString(), debugStyle);
            if (GUI.Button(new Rect(10,90,60,20), "Skip To"))
            {
                SkipTo(debugSlider);
            }
        }
    }

    IEnumerator PlayDelay()
    {
        yield return new WaitForSeconds(delayOnStart);
        Play();
    }

	public void Play()
    {
        if (!playing)
        {
            // m_lighting comes from Start, so Play needs Start to have run and found the object.
            if (!m_lighting.activeSelf) m_lighting.SetActive(true);
            paused = false;
            playing = true;
            currentFrame = startFrame - 1; //get current frame first item null(set blank string) Start From 1 
            NextFrame(); //this will start the cycle of ticks frame to frame to next;
        }
        else
            Debug.LogWarning("SimpleSequencer.Play is being called when it's already playing.");
    }

    public void Pause()
    {
        if (debugConsole)
        {
            string tempFrameNumber = (currentFrame + 1).ToString();
            Debug.Log("SEQUENCER - Paused frame " + tempFrameNumber);
        }
        // Pausing clears the subtitles, except when the last localised key is this one, which
        // stays on screen.
        if(subtitleManager.LastSubKey != "SUBTITLES_HEYPELROLIXHEARME")
        {
            subtitleManager.ClearSubtitles();
        }

        // A pause does not stretch waits already running. If a 4 s frame is paused at 1 s, its
        // timer still ends at 4 s; FireFrame then holds, and it calls Finished as soon as Resume
        // clears the flag.
        paused = true;
    }

    public void Resume()
    {
        if (debugConsole)
        {
            Debug.Log("SEQUENCER - Resuming");
        }
        paused = false;
    }

    public void Stop()
    {
        playing = false;
        // Cancels every pending PlayDelay, FireFrame and FireEvent on this component, so nothing
        // from the old run can call Finished later.
        StopAllCoroutines();

        // TutorialManager.ACTIVE decides whether stopping completes the tutorial or ends the
        // connection.
        if (TutorialManager.ACTIVE)
            TutorialManager.instance.CompleteTutorial();
        else
            TutorialManager.instance.EndConnection();
    }

    public void SkipTo(int num)
    {
        // Drops the old frame's timers and events, so they can't fire or advance after the jump.
        StopAllCoroutines();
        // num is 1-based, like startFrame: SkipTo(1) replays Sequence[0].
        currentFrame = num - 1;
        // Resumes first, because the new coroutines would otherwise stall at their first paused
        // check.
        if (paused)
            Resume();
        NextFrame();
    }
    //allows skip from a sequence event
    public void SkipFromSequencer(string message)
    {
        // Pause runs for its side effect of clearing subtitles; SkipTo resumes straight after.
        Pause();
        // The message must be a whole 1-based frame number; int.Parse throws on anything else.
        int num = int.Parse(message);
        SkipTo(num);
    }

	public void NextFrame() // this will take care of the current frame work move to next one automatically
    {

        //Gets Current Frame from SequenceDataAssetElement
        if (debugConsole)
        {
            string tempFrameNumber = (currentFrame + 1).ToString();
            Debug.Log("SEQUENCER - Playing frame " + tempFrameNumber);
        }

        // GetShot returns the last shot with a matching name, or null if there is none.
        currentShot =  GetShot(sequenceDataAsset.Sequence[currentFrame].shotName);

        // Unity runs a coroutine up to its first yield inside StartCoroutine. So FireFrame
        // captures the frame and SetupShot places the shot before any event coroutine starts.
        StartCoroutine(FireFrame(sequenceDataAsset.Sequence[currentFrame].duration));


        if(debugConsole)
        {
            Debug.Log("SEQUENCER - Number of events in this frame: " + sequenceDataAsset.Sequence[currentFrame].events.Count);
        }

        // Every event coroutine starts on the same tick, so each fireTime counts from the start of
        // the frame.
        foreach (SequenceEvent sequenceEvent in sequenceDataAsset.Sequence[currentFrame].events)
        {
            StartCoroutine(FireEvent(sequenceEvent));
        }

    }

    IEnumerator FireFrame(float delay)
    {
        // Captured so that a skip or advance made during the wait stops this timer from ending the
        // wrong frame.
        int frame = currentFrame;

        SetupShot();
        while (paused)
            yield return null;

        yield return new WaitForSeconds(delay);
        while (paused)
            yield return null;

        // Frames set to durationAutoDetect are not ended by their timer. An event's audio or tween
        // must call Finished instead.
        if (frame == currentFrame && !sequenceDataAsset.Sequence[frame].durationAutoDetect)
        {
            Finished();
        }
    }

    IEnumerator FireEvent(SequenceEvent sequenceEvent)
    {
        // Set only for an event that both plays audio and has durationAutoDetect; it makes the
        // coroutine end the frame after the clip.
        bool waitForAudio = false;
        int frame = currentFrame;

        while (paused)
            yield return null;

        yield return new WaitForSeconds(sequenceEvent.fireTime);
        while (paused)
            yield return null;

        if(debugConsole)
        {
            Debug.Log("SEQUENCER - Fired event name " + sequenceEvent.eventName);
        }

        //Check if the Event Asset needs spawning
        GameObject messageTarget = null; 
        // -1 means the name is not in EventAssetNamesList; the target stays null and that action
        // is skipped.
        int messageAsset = CheckForEventAsset(sequenceEvent.messageTarget);
        if(messageAsset !=-1)
        {
            messageTarget = EventObjectList[messageAsset];
        }

        //Check if the Event Asset needs spawning
        GameObject audioTarget = null;
        AudioSource audioSource = null;
        int audioAsset = CheckForEventAsset(sequenceEvent.audioSourceTarget);
        if (audioAsset != -1)
        {
            audioTarget = EventObjectList[audioAsset];
        }
        if (audioTarget != null)
        {
            // GetComponentInChildren also searches the target object itself, not only its
            // children.
            audioSource = audioTarget.GetComponentInChildren<AudioSource>();
        }

        //Check if the Event Asset needs spawning
        GameObject animationTarget = null;
        Animator animator = null;
        int animationAsset = CheckForEventAsset(sequenceEvent.animationTarget);
        if (animationAsset != -1)
        {
            animationTarget = EventObjectList[animationAsset];
        }
        if (animationTarget != null)
        {
            animator = animationTarget.GetComponentInChildren<Animator>();
        }

        //Check if the Event Asset needs spawning
        GameObject subtitleTarget = null;
        int subtitleAsset = CheckForEventAsset(sequenceEvent.subtitleTarget);
        if (subtitleAsset != -1)
        {
            subtitleTarget = EventObjectList[subtitleAsset];
        }

        //Check if the Event Asset needs spawning
        GameObject tweenTarget = null;
        int tweenAsset = CheckForEventAsset(sequenceEvent.moveTarget);
        if (tweenAsset != -1)
        {
            tweenTarget = EventObjectList[tweenAsset];
        }

        //start message
        if (sequenceEvent.messageStartMethod != string.Empty && sequenceEvent.messageStartMethod != string.Empty && messageTarget != null)
        {
            // "ToggleOn" and "ToggleOff" are reserved values that set the target active or
            // inactive. Any other value is a method name sent with messageStartParams.
            if (sequenceEvent.messageStartMethod == "ToggleOn")
            {
                messageTarget.SetActive(true);
            }
            else if (sequenceEvent.messageStartMethod == "ToggleOff")
            {
                messageTarget.SetActive(false);
            }
            else
            {
                messageTarget.SendMessage(sequenceEvent.messageStartMethod, sequenceEvent.messageStartParams);
            }
        }

        //play audio
        if (sequenceEvent.audio != null && audioSource != null)
        {
            //this will tell the sequencer not to revert back to another frame
            //until this clip is finished
            if (sequenceEvent.durationAutoDetect)
            {
                waitForAudio = true;
            }
            audioSource.clip = sequenceEvent.audio;
            audioSource.Play();
        }

        //animation
        if (sequenceEvent.animationName != string.Empty && sequenceEvent.animationName != string.Empty && animator != null)
        {
            // Only these two spellings of each type are matched; any other animationType does
            // nothing.
            if (sequenceEvent.animationType == "clip" || sequenceEvent.animationType == "Clip")
            {
                animator.Play(sequenceEvent.animationName);
            }
            else if (sequenceEvent.animationType == "bool" || sequenceEvent.animationType == "Bool")
            {
                animator.SetBool(sequenceEvent.animationName, sequenceEvent.animationBool);
            }
            else if (sequenceEvent.animationType == "trigger" || sequenceEvent.animationType == "Trigger")
            {
                animator.ResetTrigger(sequenceEvent.animationName);
                animator.SetTrigger(sequenceEvent.animationName);
            }
        }

        //subtitle
        if (sequenceEvent.subtitleTarget != string.Empty && sequenceEvent.subtitleTarget != string.Empty && subtitleTarget != null)
        {
            // The order, raw text then localisation key, matches the text[0] and text[1] that
            // SubtitleManager.SetSubtitles reads.
            string[] subtitleParams = new string[2];
            subtitleParams[0] = sequenceEvent.subtitles;
            subtitleParams[1] = sequenceEvent.localeKey;
            subtitleTarget.SendMessage(sequenceEvent.subtitleMethod, subtitleParams);
        }

        //tween move
        if (sequenceEvent.moveTarget != null && sequenceEvent.moveTarget != string.Empty)
        {
            GameObject actorObj = GetAsset(sequenceEvent.moveTarget);
            // GetShotActor never returns null. When no actor matches, it returns a fresh
            // CutsceneActor, and the tween then heads for that object's positionEnd.
            CutsceneActor actor = GetShotActor(sequenceEvent.moveTarget);

            if(actorObj !=null)
            {
                if(actor !=null)
                {
                    float elapsedTime = 0;
                    Vector3 actorStart = actorObj.transform.position;
                    while (elapsedTime < sequenceEvent.tweenDuration)
                    {
                        float lerpedTime = elapsedTime / sequenceEvent.tweenDuration;
                        // Smoothstep easing, t*t*(3-2t): t = 0.25 gives 0.15625, t = 0.5 gives
                        // 0.5, and motion starts and ends slowly.
                        lerpedTime = lerpedTime * lerpedTime * (3f - 2f * lerpedTime);
                        actorObj.transform.position = Vector3.Lerp(actorStart, actor.positionEnd, lerpedTime);

                        elapsedTime += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    // If the same event also waits for audio, that later Finished check sees
                    // currentFrame has already moved and does nothing.
                    if (sequenceEvent.durationAutoDetect && frame == currentFrame)
                    {
                        Finished();
                    }
                }
            }
        }

        //audio "wait for audioclip length" ending
        if (waitForAudio)
        {
            while (paused)
                yield return null;

            // This wait starts only after any tween above has ended. A 2 s tween, a 3 s clip and a
            // 0.5 s end delay end the frame 5.5 s after the clip started, plus any paused time.
            yield return new WaitForSeconds(audioSource.clip.length);
            yield return new WaitForSeconds(sequenceEvent.audioEndDelay);
            while (paused)
                yield return null;
            
            if (sequenceEvent.messageEndMethod != string.Empty && sequenceEvent.messageEndMethod != string.Empty && messageTarget != null)
            {
                // Only "ToggleOff" is special at the end; any other value, even "ToggleOn", is
                // sent as a message.
                if (sequenceEvent.messageEndMethod == "ToggleOff")
                {
                    messageTarget.SetActive(false);
                }
                else
                {
                    messageTarget.SendMessage(sequenceEvent.messageEndMethod, sequenceEvent.messageEndParams);
                }
            }
            while (paused)
                yield return null;

            // With several auto-detecting events in one frame, only the first to end advances
            // the frame.
            if (frame == currentFrame)
                Finished();
        }
        else // standard ending
        {
            // This branch never calls Finished. The end message goes out duration seconds after
            // the event fired, or after its tween.
            if (sequenceEvent.messageEndMethod != string.Empty && sequenceEvent.messageEndMethod != string.Empty && messageTarget != null)
            {
                yield return new WaitForSeconds(sequenceEvent.duration);
                messageTarget.SendMessage(sequenceEvent.messageEndMethod, sequenceEvent.messageEndParams);
            }
        }
    }

    /// <summary>
    /// Cameras are switched on and posed, while actors and props are only posed. Names missing from
    /// AssetNamesList log a warning and are skipped.
    /// </summary>
    void SetupShot()
    {
        //setup cameras
        if(currentShot.cameras.Count > 0)
        {
            for (int i = 0; i < currentShot.cameras.Count; i++)
            {
                GameObject cameraObj = GetAsset(currentShot.cameras[i].name);
                if(cameraObj !=null)
                {
                    cameraObj.SetActive(true);
                    cameraObj.transform.position = currentShot.cameras[i].positionStart;
                    cameraObj.transform.eulerAngles = currentShot.cameras[i].rotationStart;
                }
                else
                {
                    Debug.LogWarning("There is a null camera on Shot " + currentShot.name);
                }
            }
        }

        //setup actors
        if (currentShot.actors.Count > 0)
        {
            for (int i = 0; i < currentShot.actors.Count; i++)
            {
                GameObject actorObj = GetAsset(currentShot.actors[i].name);
                if (actorObj != null)
                {
                    actorObj.transform.position = currentShot.actors[i].positionStart;
                    actorObj.transform.eulerAngles = currentShot.actors[i].rotationStart;
                }
                else
                {
                    Debug.LogWarning("There is a null actor on Shot " + currentShot.name);
                }
            }
        }

        //setup props
        if (currentShot.props.Count > 0)
        {
            for (int i = 0; i < currentShot.props.Count; i++)
            {
                GameObject propObj = GetAsset(currentShot.props[i].name);
                if (propObj != null)
                {
                    propObj.transform.position = currentShot.props[i].positionStart;
                    propObj.transform.eulerAngles = currentShot.props[i].rotationStart;
                }
                else
                {
                    Debug.LogWarning("There is a null prop on Shot " + currentShot.name);
                }
            }
        }
    }

    //Tween an object from a to b
    IEnumerator Tween(GameObject moveObj, Vector3 position, float duration)
    {
        // A straight-line move. Lerp clamps the final ratio, which passes 1, so the object lands
        // exactly on the target. A duration of 0 makes the first ratio 0/0, NaN, so the loop never
        // runs.
        float elapsedTime = 0;

        float ratio = elapsedTime / duration;
        Vector3 startPos = moveObj.transform.position;

        while (ratio < 1)
        {
            elapsedTime +=Time.deltaTime;
            ratio = elapsedTime / duration;

            moveObj.transform.position = Vector3.Lerp(startPos, position, ratio);
            yield return null;
        }
    }

    //////// SEARCH THROUGH LISTS
    GameObject GetAsset(string name)
    {
        // Returns null when no name matches; if names repeat, the last match wins.
        GameObject obj = null;
        for (int i = 0; i < AssetNamesList.Count; i++)
        {
            if (AssetNamesList[i] == name)
            {
                obj = AssetObjectList[i];
            }
        }
        return obj;
    }

    CutsceneActor GetShotActor(string name)
    {
        // Falls back to a new CutsceneActor rather than null; the first matching name wins.
        CutsceneActor actor = new CutsceneActor();
        foreach (CutsceneActor a in currentShot.actors)
        {
            if (a.name == name)
            {
                actor = a;
                break;
            }
        }

        return actor;
    }

    ShotElement GetShot(string name)
    {
        // Returns null when no shot matches; if names repeat, the last match wins.
        ShotElement shot = null;
        foreach(ShotElement s in sequenceDataAsset.shotDataAsset.Shots)
        {
            if(s.name == name)
            {
                shot = s;
            }
        }

        return shot;
    }

    void Finished()
    {
        if (debugConsole)
        {
            string tempFrame = (currentFrame + 1).ToString();
            Debug.Log("SEQUENCER - Finished frame " + tempFrame);
        }
        // On the last index the sequence stops, which also cancels the coroutine that called
        // Finished. Otherwise the next frame starts from inside that coroutine.
        if (currentFrame == sequenceDataAsset.Sequence.Count-1)
        {
            if (debugConsole)
            {
                Debug.Log("SEQUENCER - Finished sequence");
            }
            Stop();
        }
        else
        {
            currentFrame++;
            NextFrame();
        }
    }

    /// <summary>
    /// Search through the Scene for the Event Asset GameObject
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    int CheckForEventAsset(string name)
    {
        // Searches only EventAssetNamesList, never the scene, and returns -1 on a miss.
        int index = -1;
        for(int i=0;i<EventAssetNamesList.Count;i++)
        {
            if(EventAssetNamesList[i]==name)
            {
                index = i;
                break;
            }
        }
        return index;
    }

}
