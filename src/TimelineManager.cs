/*
 * Records, stores and plays back a frame-by-frame robot animation with an optional audio track.
 * Keyframes live in a static array of MAX_FRAMES sparse slots; each slot holds per-module
 * component events, PCB LED states and effector positions. A slider is the playhead, and every
 * change of its value rebuilds the state at that frame from the latest events at or before it and
 * fires them through restoreFrame. Playing or recording starts a coroutine that moves the slider
 * one frame per 0.1 s, while InsertFrameEvent merges new events and grows AnimationLength. Audio
 * lives in a shared sample buffer that is copied into an AudioSource clip and drawn on the
 * timeline graph.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class TimelineManager : MonoBehaviour
{
	public enum MODE
	{
		STOP = 0,
		PLAY,	//normal run
		RECORD,	//finger down & recording
	}
	public delegate void OnResetTimeline ();
	/// <summary>
	/// Module indices below zero select the PCB LED and effector arrays of a KeyFrame instead of
	/// frameEvents; see InsertFrameEvent.
	/// </summary>
	public const int SPECIAL_PCB_MODULE = -1;
	public const int SPECIAL_EFFECTOR_MODULE = -2;
	public const int PCB_LED_COUNT = 4;
	public const int MAX_FRAMES = 600;
	/// <summary>
	/// Last valid frame index, 599: the slider's maximum and the cap for playback, recording and
	/// audio inserts.
	/// </summary>
	public const int MAX_ANIMATION_LENGTH = (MAX_FRAMES - 1);
	public const int FRAMES_PER_SECOND = 10;
	public const int MAX_MODULES = 8;
	public const int MAX_COMPONENTS = 4;
	/// <summary>
	/// Starting count for the backward search in OnSliderChanged: 8 modules * 4 components + 4 PCB
	/// LEDs + 4 effector slots = 40, so the search can stop once that many slots are filled.
	/// </summary>
	private const int TOTAL_COMPONENT_COUNT = 40;
	public const int FREQUENCY = 44100;

	//inspector assignments
	public PlayPauseButton playPause;
	public RecordAudioButton recordAudio;
	public Image scrubber;
	public Sprite scrubberNormal;
	public Sprite scrubberRecord;
	public AudioSource goAudioSource;

	public ScriptControl SC;

	/// <summary>
	/// Fired with the frame index at the start of each playhead run and after every step.
	/// </summary>
	public EventDispatcher<int>	timelineTick = new EventDispatcher<int>();
	/// <summary>
	/// Fired with each event that should be applied to the robot and UI: on device reset, on insert
	/// and on slider moves.
	/// </summary>
	public EventDispatcher<FrameEvent> restoreFrame = new EventDispatcher<FrameEvent>();

	public static readonly Color LED_DEFAULT_COLOR = Color.blue;

	/// <summary>
	/// True while the AdvancePlayhead coroutine is active; StartPlayhead checks it so that at most
	/// one coroutine runs.
	/// </summary>
	protected bool running = false;
	protected MODE mode = MODE.STOP;

	public bool AnimisPlaying = false;


	//local members
	static private bool _modified = false;
	static private int animationLength = 0;
	/// <summary>
	/// Static, so all TimelineManager instances share one animation; a null entry means that frame
	/// has no keyframe.
	/// </summary>
	static private KeyFrame[] keyframes = new KeyFrame[MAX_FRAMES];
	/// <summary>
	/// 2646000 samples is 60 s at FREQUENCY, the same span as MAX_FRAMES at FRAMES_PER_SECOND.
	/// </summary>
	static public float[] samples = new float[2646000];
	public string FileName { get; private set; }
	public OnResetTimeline onResetTimeline;

	public void Saved(string name)
	{
		FileName = name;
		Modified = false;
	}

	//local properties
	public bool Modified
	{
		get { return _modified; }
		protected set { _modified = value; }
	}

	public int AnimationLength
	{
		get
		{
			return animationLength;
		}

		// Only grows: a smaller value is ignored, so code that shortens the animation writes
		// animationLength directly, as ClearAnimation and SetAnimationData do.
		protected set
		{
			if (value > animationLength)
			{
				animationLength = value;
			}
		}
	}

	public int currentFrame
	{
		get
		{
			return Mathf.FloorToInt(slider.value);
		}

		// Setting the slider raises its onValueChanged, so OnSliderChanged restores that frame's
		// state.
		protected set
		{
			slider.value = value;
		}
	}

	private bool _audio = false;
	public bool Audio
	{
		get { return _audio; }
		// Turning audio off zeroes the whole shared buffer, so a later recording starts from
		// silence.
		set
		{
			_audio = value;
			if (!_audio) //if audio turned off, wipe sample buffer
			{
				System.Array.Clear(samples, 0, samples.Length);
			}
		}
	}

	public Slider slider;
	public TimelineGraph timelineGraph;

	/// <summary>
	/// Fills gaps in frame 0's effector positions from refFrame, copying each into a new
	/// SpecialFrameEvent; positions already set at frame 0 are kept. A null refFrame only makes
	/// sure frame 0 exists.
	/// </summary>
	public void InitializeFrameZeroEffectors( KeyFrame refFrame )
	{
		KeyFrame keyFrame = keyframes[0];
		if( keyFrame == null )
		{
			keyFrame = new KeyFrame();
		}

		if( refFrame != null )
		{
			for( int i = 0; i < refFrame.effectorPositions.Length; ++i )
			{
				if( ( refFrame.effectorPositions[i] != null ) && ( keyFrame.effectorPositions[i] == null ) )
				{
					SpecialFrameEvent posFrameEvent = new SpecialFrameEvent();
					posFrameEvent.Update( refFrame.effectorPositions[i] );
					keyFrame.effectorPositions[i] = posFrameEvent;
				}
			}
		}

		keyframes[0] = keyFrame;
	}

	/// <summary>
	/// Unlike the KeyFrame overload, overwrites frame 0's position for every non-null effector with
	/// its current LocalPosition; null entries keep whatever was stored.
	/// </summary>
	public void InitializeFrameZeroEffectors( Effector3D[] effectors )
	{
		KeyFrame keyFrame = keyframes[0];
		if( keyFrame == null )
		{
			keyFrame = new KeyFrame();
		}

		for( int i = 0; i < effectors.Length; ++i )
		{
			if( effectors[i] == null )
			{
				continue;
			}

			SpecialFrameEvent pos = new SpecialFrameEvent();
			pos.position = effectors[i].LocalPosition;
			keyFrame.effectorPositions[i] = pos;
		}

		keyframes[0] = keyFrame;
	}

	/// <summary>
	/// Builds default events for every component of the current robot's modules (servo at angle 0
	/// with the default colour, LED in the default colour, roller stopped) and fires each one, then
	/// switches all PCB LEDs off on the device and fires those too. The reference keyframe is never
	/// stored in keyframes.
	/// </summary>
	private void DeviceReset()
	{
		KeyFrame refKeyFrame = new KeyFrame();

		ModuleDescriptor[] descriptors = PageManagerSingleton.Instance.currentPelrolix.modules;

		for( int moduleIdx = 0; moduleIdx < descriptors.Length; ++moduleIdx )
		{
			ModuleDescriptor desc = descriptors[moduleIdx];

			if( !desc.ContainsComponent() )
			{
				continue;
			}

			for( int compIdx = 0; compIdx < desc.components.Count; ++compIdx )
			{
				if( refKeyFrame.frameEvents[moduleIdx][compIdx] != null )
				{
					continue;
				}
				COMPONENT comp = desc.components[compIdx];
				switch( comp )
				{
				case COMPONENT.NONE:
					// Empty slots fire nothing: continue skips the FireEvent below.
					continue;
				case COMPONENT.SERVO:
					{
						ServoFrameEvent servoFrameEvent = new ServoFrameEvent();
						servoFrameEvent.angle = 0.0f;
						servoFrameEvent.color = LED_DEFAULT_COLOR;
						servoFrameEvent.module = moduleIdx;
						servoFrameEvent.slot = compIdx;
						refKeyFrame.frameEvents[moduleIdx][compIdx] = servoFrameEvent;
					}
					break;
				case COMPONENT.LED:
					{
						LEDFrameEvent LEDFrameEvent = new LEDFrameEvent();
						LEDFrameEvent.color = LED_DEFAULT_COLOR;
						LEDFrameEvent.duration = 0.0f;
						LEDFrameEvent.module = moduleIdx;
						LEDFrameEvent.slot = compIdx;
						refKeyFrame.frameEvents[moduleIdx][compIdx] = LEDFrameEvent;
					}
					break;
				case COMPONENT.ROLLER:
					{
						RollerFrameEvent rollerFrameEvent = new RollerFrameEvent();
						rollerFrameEvent.direction = RollerComponent.DIRECTION.STOP;
						rollerFrameEvent.module = moduleIdx;
						rollerFrameEvent.slot = compIdx;
						refKeyFrame.frameEvents[moduleIdx][compIdx] = rollerFrameEvent;
					}
					break;
				default:
					break;
				}

				restoreFrame.FireEvent( refKeyFrame.frameEvents[ moduleIdx ][ compIdx ] );
			}
		}

		for( int pcbLEDIdx = 0; pcbLEDIdx < PCB_LED_COUNT; ++pcbLEDIdx )
		{
			SpecialFrameEvent frame = new SpecialFrameEvent();
			frame.on = false;
			frame.module = SPECIAL_PCB_MODULE;
			frame.slot = pcbLEDIdx;
			refKeyFrame.pcbLEDs[pcbLEDIdx] = frame;
			if( frame != null )
			{
				SC.setPCBLEDs(frame.slot, frame.on);
			}
			restoreFrame.FireEvent( frame );
		}
	}

	void OnEnable()
	{
		Reset();
		TimelineGraphLinesActiveSet( true );
	}

	void OnDisable()
	{
		// Only a running playhead or recording needs stopping when the object is disabled.
		if( mode != MODE.STOP )
		{
			PlayheadCleanup();
			PlayPause( false );
			AnimisPlaying = false;
		}
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Order: clear keyframes, drop the drawn sound line, push default states to the device, then
	/// notify listeners.
	/// </summary>
	public void Reset()
	{
		FileName = string.Empty;

		ClearAnimation();
		timelineGraph.DestroySoundLine();
		DeviceReset();
		if (onResetTimeline != null)
		{
			onResetTimeline();
		}
	}

	public void ClearAnimation()
	{
		// Taken before the array is replaced, so frame 0's effector positions survive the clear.
		KeyFrame refFrame = keyframes[0];

		keyframes = null;
		keyframes = new KeyFrame[MAX_FRAMES];

		InitializeFrameZeroEffectors( refFrame );

		slider.value = 0;
		// Writes the backing field because the AnimationLength setter cannot lower the value.
		animationLength = 0;
		Modified = Audio = false;

		timelineGraph.RestoreDataPoints( keyframes );
	}

	/// <summary>
	/// Uses data.keyframes itself, not a copy, and it must hold at least MAX_FRAMES entries.
	/// AnimationLength becomes the highest non-null frame index, e.g. 0 when the only keyframe is
	/// frame 0; frame 0 then receives any effector positions of the previous animation that it
	/// lacks.
	/// </summary>
	public void SetAnimationData( string name, AnimationData data )
	{
		KeyFrame refFrame = keyframes[0];

		FileName = name;
		Modified = Audio = false;
		currentFrame = 0;
		animationLength = 0;
		keyframes = data.keyframes;
		for (int i = MAX_ANIMATION_LENGTH; i >= 0; i--)
		{
			if (keyframes[i] != null)
			{
				AnimationLength = i;
				break;
			}
		}

		InitializeFrameZeroEffectors( refFrame );

		timelineGraph.RestoreDataPoints( keyframes );
	}

	/// <summary>
	/// Packs the current modules, the shared keyframes array, the robot type and the firmware and
	/// app version numbers; firmware falls back to 0 when no device is connected.
	/// </summary>
	public virtual AnimationData GetAnimationData()
	{
		AnimationData data = new AnimationData();

		ModuleDescriptor[] descriptors = PageManagerSingleton.Instance.currentPelrolix.modules;

		for( int i = 0; i < descriptors.Length; ++i )
		{
			data.modules[i] = descriptors[i];
		}

		data.keyframes = keyframes;
		data.robot = SC.BLE.robotType;

		string firmware = "0.0";
		if ( SC.BLE.IsDeviceConnected() )
		{
			firmware = SC.BLE.status[1] + "." + SC.BLE.status[3];
		}
		// Both are parsed with the invariant culture, so the "." separator is read the same way on
		// every device locale.
		data.firmwareNum = System.Convert.ToSingle(firmware, System.Globalization.CultureInfo.InvariantCulture);
		data.versionNum = System.Convert.ToSingle(CurrentBundleVersion.version, System.Globalization.CultureInfo.InvariantCulture);

		return data;
	}

	public virtual float[] GetAudioData()
	{
		// Returns the shared static buffer itself when audio is on, so callers see later writes to
		// it.
		return Audio ? samples : null;
	}

	protected virtual void Awake()
	{
		if (goAudioSource == null)
		{
			// Falls back to the AudioSource on a scene object named "Audio".
			goAudioSource = GameObject.Find("Audio").GetComponent<AudioSource>();
		}

		// Whole-number slider from 0 to 599, so its value is always a frame index.
		slider.maxValue = MAX_ANIMATION_LENGTH;
		slider.wholeNumbers = true;
		slider.onValueChanged.AddListener(OnSliderChanged);

		playPause.playButton.AddListener(PlayPause);

		if (null != recordAudio)
		{
			recordAudio.fingerDownEvent.AddListener(RecordAudio);
		}

		FileName = string.Empty;
		Audio = false;
	}

	/// <summary>
	/// Playing from the end (currentFrame at or past AnimationLength) first rewinds to frame 0.
	/// Stopping also resets the scrubber sprite and the record indicator.
	/// </summary>
	public virtual void PlayPause(bool playing)
	{
		if (playing)
		{
			if  (currentFrame >= AnimationLength)
			{
				currentFrame = 0;
			}

			mode = MODE.PLAY;
			AnimisPlaying = true;
			StartPlayhead( true );
			PlayAudio(true);
		}
		else
		{
			mode = MODE.STOP;
			AnimisPlaying = false;
			StartPlayhead( false );
			PlayAudio(false);
			scrubber.sprite = scrubberNormal;
			playPause.Record(false);
		}
	}

	private void PlayAudio(bool flag)
	{
		if (Audio)
		{
			if (flag)
			{
				UpdateAudio(samples);
				// Seeks the audio to the playhead: frame 25 gives 25 * 44100 / 10 = 110250
				// samples, 2.5 s in.
				goAudioSource.timeSamples = currentFrame * FREQUENCY / FRAMES_PER_SECOND;
				goAudioSource.Play();
			}
			else
			{
				goAudioSource.Stop();
			}
		}
	}

	/// <summary>
	/// Like FingerDown but without counting fingers or the record indicator: a press stops any
	/// playback and runs the playhead in RECORD mode; a release stops it.
	/// </summary>
	public void RecordAudio(bool down)
	{
		if (down)
		{
			if (mode == MODE.PLAY)
			{
				playPause.Stop();
			}

			mode = MODE.RECORD;
			scrubber.sprite = scrubberRecord;
			StartPlayhead(true);
		}
		else
		{
			StartPlayhead(false);
			scrubber.sprite = scrubberNormal;
			mode = MODE.STOP;
			AnimisPlaying = false;
		}
	}

	public void UpdateAudio(float[] data)
	{
		// The clip is created once, sized to the first data passed; later calls write into it from
		// sample 0.
		if (null == goAudioSource.clip)
		{
			goAudioSource.clip = AudioClip.Create("AnimAudio", data.Length, 1, FREQUENCY, false, false);
		}
		goAudioSource.clip.SetData(data, 0);

		timelineGraph.DrawSound(data, FREQUENCY);
	}

	/// <summary>
	/// Copies aSamples up to its last non-zero sample into the buffer, at most the buffer's length,
	/// and zeroes the rest. It then inserts an empty ServoFrameEvent at module 0, slot 3 on the
	/// frame where that audio ends, counted from the playhead and capped at 599. This raises
	/// AnimationLength to cover the audio. All-silent input copies nothing but still turns Audio
	/// on.
	/// </summary>
	public void AudioAddToTimeline(float[] aSamples)
	{
		int sampleCountToPlay = AudioSamplesToPlayCount(aSamples);
		int copyCount = System.Math.Min(sampleCountToPlay, samples.Length);
		if (0 < copyCount)
		{
			System.Array.Copy(aSamples, 0, samples, 0, copyCount);
			System.Array.Clear(samples, copyCount, samples.Length - copyCount);

			ServoFrameEvent frame = new ServoFrameEvent();
			InsertFrameEvent(frame, System.Math.Min(currentFrame + AudioSampleCountToFrameCount(copyCount), MAX_ANIMATION_LENGTH), 0, 3);
		}

		Audio = true;
	}

	/// <summary>
	/// Length without trailing zeros: [0.2, 0, 0.1, 0, 0] gives 3; all zeros or an empty array
	/// gives 0.
	/// </summary>
	private int AudioSamplesToPlayCount(float[] aSamples)
	{
		int lastSample = -1;
		for (int i = aSamples.Length - 1; 0 <= i; i--)
		{
			if (aSamples[i] != 0)
			{
				lastSample = i;
				break;
			}
		}
		return (-1 != lastSample) ? lastSample + 1 : 0;
	}

	private int AudioSampleCountToFrameCount(int aSamples)
	{
		// Rounds up so a partial frame counts: 22050 samples is exactly 5 frames, 22051 gives 6.
		int frames = Mathf.CeilToInt(aSamples / (float)FREQUENCY * FRAMES_PER_SECOND);

		return frames;
	}

	/// <summary>
	/// Number of fingers currently down; recording lasts while it is above zero.
	/// </summary>
	private int fingerCount = 0;
	public void FingerDown(bool down)
	{
		if (down)
		{
			fingerCount++;
		}
		else
		{
			fingerCount--;
		}

		if (fingerCount > 0)
		{
			if (mode == MODE.PLAY)
			{
				playPause.Stop();
			}

			mode = MODE.RECORD;
			scrubber.sprite = scrubberRecord;
			playPause.Record(true);
			StartPlayhead(true);
		}
		else
		{
			// Also turns an unmatched release back into zero, so the next press starts counting
			// from one.
			fingerCount = 0;	//jic
			StartPlayhead(false);
			scrubber.sprite = scrubberNormal;
			playPause.Record(false);
			mode = MODE.STOP;
			AnimisPlaying = false;
		}
	}

	/// <summary>
	/// Returns to STOP; PLAY mode first goes through playPause.Stop.
	/// </summary>
	protected virtual void PlayheadCleanup()
	{
		if (mode == MODE.PLAY)
		{
			playPause.Stop();
		}
		mode = MODE.STOP;
		AnimisPlaying = false;

		scrubber.sprite = scrubberNormal;
		playPause.Record(false);
	}

	public void ClearForNext()
	{
		PlayheadCleanup();
	}

	/// <summary>
	/// Each step waits 0.1 s, one frame at FRAMES_PER_SECOND, then the end of the Unity frame.
	/// Recording stops at frame 599 with a localized notice; playback stops at AnimationLength.
	/// Cleanup runs only when the loop ends on its own, because StartPlayhead(false) ends the
	/// coroutine with StopAllCoroutines.
	/// </summary>
	IEnumerator AdvancePlayhead()
	{
		running = true;
		float tick = .1f;
		timelineTick.FireEvent(currentFrame);
		while (running)
		{
   			yield return new WaitForSeconds(tick);
			yield return new WaitForEndOfFrame();
			if (false  == running)
			{
				break;
			}

			// Moving the slider restores that frame's state through OnSliderChanged before the
			// tick event fires.
			currentFrame ++;
			timelineTick.FireEvent(currentFrame);

			if (mode == MODE.RECORD && currentFrame >= MAX_ANIMATION_LENGTH)
			{
				running = false;
				notificationDialog.ShowMessage(I2.Loc.LocalizationManager.GetTermTranslation("ANIMATION_REACHEDMAXLENGH"), x => { }, null, false);

			}
			else if (mode == MODE.PLAY && (currentFrame >= AnimationLength || currentFrame >= MAX_ANIMATION_LENGTH))
			{
				running = false;
			}
		}

		PlayheadCleanup();

	}

	/// <summary>
	/// Starts the coroutine only if none is running; stopping ends every coroutine on this
	/// component and stops the robot's motors.
	/// </summary>
	protected void StartPlayhead (bool playing)
	{
		if (playing && !running)
		{
			this.StartCoroutine (AdvancePlayhead ());
		}
		else if (!playing && running)
		{
			running = false;
			this.StopAllCoroutines();
			SC.stopMotors();
		}
	}

	/// <summary>
	/// Merges frameEvent into the keyframe at frameNum, creating that keyframe if needed. An
	/// existing event in the slot absorbs it through Update; an empty slot, or Update returning
	/// false, lets the new event replace it. Modules -2 and -1 need a SpecialFrameEvent, because
	/// the cast throws otherwise. The call marks the animation modified and raises AnimationLength
	/// to frameNum if larger.
	/// </summary>
	public void InsertFrameEvent(FrameEvent frameEvent, int frameNum, int module, int slot)
	{
		KeyFrame keyFrame = keyframes[frameNum];
		if (keyFrame == null)
			keyFrame = new KeyFrame();

		switch( module )
		{
		case SPECIAL_EFFECTOR_MODULE:
			{
				SpecialFrameEvent posFrameEvent = keyFrame.effectorPositions[slot];
				if( !( ( posFrameEvent != null ) && posFrameEvent.Update( frameEvent ) ) )
				{
					keyFrame.effectorPositions[slot] = (SpecialFrameEvent)frameEvent;
				}
			}
			break;
		case SPECIAL_PCB_MODULE:
			{
				SpecialFrameEvent pcbFrameEvent = keyFrame.pcbLEDs[slot];
				if( !( ( pcbFrameEvent != null ) && pcbFrameEvent.Update( frameEvent ) ) )
				{
					keyFrame.pcbLEDs[slot] = (SpecialFrameEvent)frameEvent;
				}
			}
			break;
		default:
			{
				FrameEvent moduleFrameEvent = keyFrame.frameEvents[module][slot];
				if( !( ( moduleFrameEvent != null ) && moduleFrameEvent.Update( frameEvent ) ) )
				{
					keyFrame.frameEvents[module][slot] = frameEvent;
				}
			}
			break;
		}

		keyframes[frameNum] = keyFrame;
		AnimationLength = frameNum;
		Modified = true;

		// Tags the incoming event with its target so restoreFrame listeners and the graph know
		// where it belongs.
		frameEvent.module = module;
		frameEvent.slot = slot;

		// condensedMode fires the event even when buildBehavior.preventAnim is set, but skips
		// plotting it on the graph.
		if( ( !buildBehavior.preventAnim ) || condensedMode )
		{
			restoreFrame.FireEvent( frameEvent );
		}

		if( !condensedMode )
		{
			timelineGraph.AddPlot(frameEvent, frameNum, module, slot);
		}
	}

	/// <summary>
	/// Searches only earlier frames, newest first, for a servo event in this slot that has a
	/// colour; returns null when there is none.
	/// </summary>
	private Color? SeekColor(int frame, int module, int component)
	{
		for (int f = frame - 1; f >= 0; f--) //start one before current
		{
			KeyFrame prevKeyFrame = keyframes[f];
			if (prevKeyFrame == null) continue;
			if (prevKeyFrame.frameEvents[module][component] == null) continue;
			ServoFrameEvent servoEvent = prevKeyFrame.frameEvents[module][component] as ServoFrameEvent;
			if (servoEvent == null) continue;
			if (servoEvent.color != null) return servoEvent.color;
		}
		return null;
	}

	/// <summary>
	/// Same backward search for a servo angle, falling back to 0 when no earlier frame sets one.
	/// </summary>
	private float SeekAngle(int frame, int module, int component)
	{
		for (int f = frame - 1; f >= 0; f--) //start one before current
		{
			KeyFrame prevKeyFrame = keyframes[f];
			if (prevKeyFrame == null) continue;
			if (prevKeyFrame.frameEvents[module][component] == null) continue;
			ServoFrameEvent servoEvent = prevKeyFrame.frameEvents[module][component] as ServoFrameEvent;
			if (servoEvent == null) continue;
			if (servoEvent.angle!= null) return (float)servoEvent.angle;
		}
		return 0f;
	}

	/// <summary>
	/// Rebuilds the full state at the chosen frame by walking back from it and taking, for each
	/// slot, the newest non-null event. The walk stops once eventsNeeded reaches zero or frame 0
	/// has been checked. When nothing is found, nothing is fired.
	/// </summary>
	protected virtual void OnSliderChanged(float fFrame)
	{
		int iFrame = Mathf.FloorToInt( fFrame );

		KeyFrame tempKeyframe = new KeyFrame();

		int eventsNeeded = TOTAL_COMPONENT_COUNT;

		for (int i = iFrame; i >= 0; i--)
		{
			KeyFrame prevKeyFrame = keyframes[i];
			if (prevKeyFrame == null)
			{
				continue;
			}

			for( int moduleIdx = 0; moduleIdx < prevKeyFrame.frameEvents.Length; ++moduleIdx )
			{
				if( prevKeyFrame.frameEvents[moduleIdx] == null )
				{
					continue;
				}

				for( int compIdx = 0; compIdx < prevKeyFrame.frameEvents[moduleIdx].Length; compIdx++ )
				{
					if( tempKeyframe.frameEvents[moduleIdx][compIdx] != null )
					{
						continue;
					}

					FrameEvent frameEvent = prevKeyFrame.frameEvents[moduleIdx][compIdx];

					if( frameEvent == null )
					{
						continue;
					}

					// Exact type check: subclasses of ServoFrameEvent are used as they are.
					if( frameEvent.GetType() == typeof(ServoFrameEvent) )
					{
						ServoFrameEvent servoFrameEvent = (ServoFrameEvent)frameEvent;
						if( servoFrameEvent.color == null )
						{
							// The colour carried over from earlier frames is written onto the
							// stored event itself.
							servoFrameEvent.prevColor = SeekColor( i, moduleIdx, compIdx );
						}
						if (servoFrameEvent.angle == null)
						{
							// The angle of the frames before goes on a copy that is fired, so the
							// stored event keeps no angle of its own.
							ServoFrameEvent filled = new ServoFrameEvent();
							filled.Update( servoFrameEvent );
							filled.angle = SeekAngle( i, moduleIdx, compIdx );
							filled.prevColor = servoFrameEvent.prevColor;
							frameEvent = filled;
						}
					}

					tempKeyframe.frameEvents[moduleIdx][compIdx] = frameEvent;

					--eventsNeeded;
				}
			}

			for (int j = 0; j < PCB_LED_COUNT; ++j)
			{
				if (tempKeyframe.pcbLEDs[j] != null)
				{
					continue;
				}

				if (prevKeyFrame.pcbLEDs[j] == null)
				{
					continue;
				}

				tempKeyframe.pcbLEDs[j] = prevKeyFrame.pcbLEDs[j];

				--eventsNeeded;
			}

			for (int j = 0; j < 4; ++j)
			{
				if (tempKeyframe.effectorPositions[j] != null)
				{
					continue;
				}

				if (prevKeyFrame.effectorPositions[j] == null)
				{
					continue;
				}

				tempKeyframe.effectorPositions[j] = prevKeyFrame.effectorPositions[j];

				--eventsNeeded;
			}


			if (eventsNeeded <= 0)
			{
				break;
			}
		}


		if (eventsNeeded == TOTAL_COMPONENT_COUNT ) return;//no state info found

		for( int i = 0; i < tempKeyframe.frameEvents.Length; ++i )
		{
			if( tempKeyframe.frameEvents[i] == null )
			{
				continue;
			}

			for( int j = 0; j < tempKeyframe.frameEvents[i].Length; ++j )
			{
				FrameEvent frameEvent = tempKeyframe.frameEvents[i][j];
				if( frameEvent == null )
				{
					continue;
				}

				frameEvent.module = i;
				frameEvent.slot = j;
				// Module 3 events are fired only while playing or recording, not while scrubbing
				// in STOP.
				if( ( i != 3 ) || ( mode != MODE.STOP ) )
				{
					restoreFrame.FireEvent(frameEvent);
				}
			}
		}

		for( int i = 0; i < tempKeyframe.pcbLEDs.Length; ++i )
		{
			SpecialFrameEvent frameEvent = tempKeyframe.pcbLEDs[i];

			if( frameEvent == null )
			{
				continue;
			}

			frameEvent.module = SPECIAL_PCB_MODULE;
			frameEvent.slot = i;
			if( frameEvent != null )
			{
				// PCB LED states are also sent straight to the device before being fired.
				SC.setPCBLEDs(frameEvent.slot, frameEvent.on);
			}
			restoreFrame.FireEvent( frameEvent );
		}

		for( int i = 0; i < tempKeyframe.effectorPositions.Length; ++i )
		{
			SpecialFrameEvent frameEvent = tempKeyframe.effectorPositions[i];

			if( frameEvent == null )
			{
				continue;
			}

			frameEvent.module = SPECIAL_EFFECTOR_MODULE;
			frameEvent.slot = i;
			restoreFrame.FireEvent( frameEvent );
		}
		
		// Reaching frame 0 advances a paused tutorial step.
		if (slider.value == 0 || iFrame == 0)
		{
			if (TutorialManager.ACTIVE && TutorialManager.instance.m_sequencer.paused)
			{
				TutorialManager.instance.ProgressToNext(slider.name);
			}
		}
	}

	public void OnPointerDown()
	{
		scrubber.sprite = scrubberRecord;
		if (TutorialManager.ACTIVE)
		{
			TutorialManager.instance.ShowSliderDirection();
		}

	}

	public void OnPointerUp()
	{
		scrubber.sprite = scrubberNormal;
		SwrveManager.Instance.SendEvent("Rag Doll|Slider Bar|Slide");
	}

	public bool condensedMode = false;

	/// <summary>
	/// Enables or disables input on the timeline graph; OnEnable turns it on.
	/// </summary>
	public void TimelineGraphLinesActiveSet( bool aActive )
	{
		timelineGraph.interactable = aActive;
	}

	public AlertDialog notificationDialog;

}
