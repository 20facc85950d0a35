/*
 * Edits and plays back a flowchart of behavior nodes laid out on a build grid. Nodes and their
 * arrows live in the static BuildAreaObjects and BuildAreaArrows lists, with the start object
 * first in BuildAreaObjects; JsonImport rebuilds both from saved JSON, and SetNewConnection routes
 * arrows and updates orphan marks. Playback is driven by Update: while a behavior runs and no node
 * is active, it starts the node at m_currentIndex through RunBehaviorNode, which records up to two
 * check nodes plus an optional else node and starts an InvokeRepeating poll or a robot callback
 * for that node type. When a poll or callback sees its condition met, it clears its check slot and
 * calls SkipToNext, which follows the normal or else link, or stops playback when no link remains.
 * stopThePlayback and CleanUpPlayback cancel the polls, restore saved robot-link states and remove
 * popups, and Initialize must run first because nearly every method uses m_bb.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib.Zip.Compression;
using LitJson;
using Radical = RadicalLibrary.Radical;
using I2.Loc;

/// <summary>
/// The playback flags and the node and arrow lists are static, so every instance of this component
/// shares them.
/// </summary>
public class SubRoutine : MonoBehaviour
{
	#region Json Import Constants
	/// <summary>
	/// Keys read from the top-level JSON object by JsonImport; the Type entry must equal
	/// kPelrolixFileTypeBehavior, or the import returns without adding nodes.
	/// </summary>
	public const string kPelrolixFileType = "Type";
	public const string kPelrolixFileTypeBehavior = "Behavior";
	public const string kPelrolixVersion = "Version";
	public const string kPelrolixBehaviorNodeList = "NodeList";
	public const string kStartConnection = "BehaviorStartConnection";
	#endregion

	/// <summary>
	/// Static, so shared by every instance. After CreateNewBehavior, index 0 is the start object.
	/// m_currentIndex indexes this list, and OnPlay treats index 0 as a run that has not yet
	/// started.
	/// </summary>
	public static List<RectTransform> BuildAreaObjects = new List<RectTransform>();
	/// <summary>
	/// Holds every arrow created by AddArrowToNode. Entries become null once their arrow object is
	/// destroyed; RefreshArrows prunes these and DetermineNodeOrphan skips them. CreateNewBehavior
	/// does not clear this list.
	/// </summary>
	public static List<ArrowHelper> BuildAreaArrows = new List<ArrowHelper>();

	/// <summary>
	/// Static playback flag. It is set by an OnPlay(true) that finds a connected start node and is
	/// cleared by stopThePlayback. Each polling method checks it and stops playback once it has
	/// been cleared.
	/// </summary>
	static bool m_behavior_is_running = false;
	/// <summary>
	/// Static. False means Update should start the node at m_currentIndex on the next frame;
	/// RunBehaviorNode sets it and SkipToNext clears it.
	/// </summary>
	static bool m_somethingIsRunning = false;

	BehaviorNodeAnim m_routineNode = null;

	[SerializeField]
	GameObject[] m_robotFeet;
	[SerializeField]
	Camera m_robotCamera;
	/// <summary>
	/// Index into m_robotFeet, taken from robotType - 1 when an animation starts. The value -1
	/// means no feet are hidden and stopAnimation has no camera depth to restore.
	/// </summary>
	int m_robotIndex = -1;


	public BuilderGridLayout buildArea;

	List<CreateCounter> m_counters = new List<CreateCounter>();

	GameObject m_startGameObject;

	bool m_meccabrainOn = false;
	bool m_eyeLightOn = false;
	bool m_ledServoOn = false;

	bool m_servoOn = false;
	bool m_motorsOn = false;
	/// <summary>
	/// Remaining OutputServoState ticks before an output servo node completes. OutputServoTurnOn
	/// sets it from the timeline frame so the inserted frames have time to play.
	/// </summary>
	int m_servoCounter = 0;

	/// <summary>
	/// Node whose links SkipToNext follows. GetNextNode and GetNextElseNode replace it with the
	/// next node, so it walks the chain during playback.
	/// </summary>
	BehaviorNode m_currentNode;
	int m_currentIndex = 0;
	GameObject m_theLast;

	public GameObject CurrentComponent;

	public buildBehavior.lights_short rb_lights_short;
	public buildBehavior.lights_tall rb_lights_tall;

	/// <summary>
	/// Polling period in seconds used by most InvokeRepeating state checks.
	/// </summary>
	float m_crInterval = 0.2f;
	/// <summary>
	/// Length in seconds of the running LIM, received in GetLIMInfoCallback; TimerState schedules
	/// stopCountTime after this delay.
	/// </summary>
	float m_myTimer = 0f;

	private PelrolixConfig.MODEL m_currentModel;

	public GameObject visualButtonPrefab;
	public GameObject textDisplayPrefab;
	public GameObject timeOfDayPrefab;

	TimeOfDayDisplay m_timeOfDayDisplay = null;

	List<VisualDisplayButton> m_displayedButtons = new List<VisualDisplayButton>();
	List<TextDisplay> m_displayedTexts = new List<TextDisplay>();

	/// <summary>
	/// The one or two nodes the running step still waits on. A plain node fills slot one, and a
	/// combo node fills both slots with its children. Completion handlers null their own slot, and
	/// under AND logic SkipToNext waits until both slots are null.
	/// </summary>
	BehaviorNode m_checkNodeOne;
	BehaviorNode m_checkNodeTwo;

	/// <summary>
	/// Node reached through the current node's else link, which Update runs in parallel with the
	/// current node. If it fires first, m_elseTriggered makes SkipToNext follow the else connection
	/// instead of the normal one.
	/// </summary>
	BehaviorNode m_elseNode;
	bool m_elseTriggered = false;

	[SerializeField]
	private ComboWarningText m_comboWarning;
	/// <summary>
	/// Nodes currently on the DetermineNodeOrphan recursion stack. A node already in this list
	/// returns at once, which ends recursion around looping connections.
	/// </summary>
	List<BehaviorNode> m_orphanChecks = new List<BehaviorNode>();

	/// <summary>
	/// True while a combo node with AND logic runs. While it is set, the stop methods keep their
	/// polling alive and SkipToNext waits until both check slots are empty.
	/// </summary>
	bool m_logicAND = false;
	/// <summary>
	/// Set when RunCounter registers a counter. Once playback is no longer running, Update calls
	/// stopAllCounters, which resets every registered counter and clears this flag.
	/// </summary>
	bool m_resetCounters = false;

	buildBehavior m_bb;

	/// <summary>
	/// Time.time at which a delayed Play fires; 0 means no delayed Play is pending.
	/// </summary>
	float playTriggerTimer = 0f;
	float playTriggerDuration = 1f;
	/// <summary>
	/// Robot camera depth saved before an offline animation raises the camera to depth 6;
	/// stopAnimation restores it.
	/// </summary>
	float lastCameraDepth;

	/// <summary>
	/// Robot-link write and update states saved before a LIM or servo trigger switches them off;
	/// stopTimer or StopServoTrigger puts them back.
	/// </summary>
	bool servoWriteStateSave = true;
	bool servoUpdateStateSave = true;
	bool servoTriggerActive = false;

	/// <summary>
	/// True from GetLIMInfoCallback until stopTimer; it tells stopTimer that the saved link states
	/// must be restored.
	/// </summary>
	bool limAnimationActive = false;

	/// <summary>
	/// Next Time.time at which CheckMeccaBrainTrigger flips the button LEDs, and whether those LEDs
	/// are currently lit.
	/// </summary>
	float meccaBrainFlashTime = 0f;
	bool meccaBrainFlashOn = false;

	/// <summary>
	/// Buttons that were down when a matching press was first seen. CheckMeccaBrainButtonUp clears
	/// each one after it is released and acts only once all of them are clear.
	/// </summary>
	bool waitForBlue = false;
	bool waitForRed = false;
	bool waitForGreen = false;
	bool waitForYellow = false;

	/// <summary>
	/// Must run before any playback or editing call, since nearly every method dereferences m_bb.
	/// It also empties the build area and creates a fresh start object.
	/// </summary>
	public void Initialize(BehaviorNodeAnim initNode)
	{
		m_bb = buildBehavior.instance;

		m_routineNode = initNode;

		rb_lights_short = m_bb.rb_lights_short;
		rb_lights_tall = m_bb.rb_lights_tall;

		CreateNewBehavior();
	}

	/// <summary>
	/// Starts or resumes playback when isPlaying is true and stops it otherwise. SkipToNext also
	/// calls this through Play after moving m_currentNode; at that point m_currentIndex is non-zero
	/// and the behavior is already running, so that call only re-enables link updates, hides the
	/// bottom menu and resets idle counters.
	/// </summary>
	public void OnPlay(bool isPlaying)
	{
		if (isPlaying)
		{
	        // Turns on robot-link updates for playback; GetLIMInfoCallback and CheckServoTrigger
	        // may switch link states off temporarily.
	        if (!m_bb.timeLine.SC.BLE.getUpdateState()) {
	            m_bb.timeLine.SC.BLE.setUpdateState(true);
	        }
			PageManagerSingleton.Instance.bottomMenu.OffScreen(true);
			// Nothing happens unless the start object has an outgoing connection.
			if (m_startGameObject.GetComponent<checkConection>().objectConnected != null)
			{
				// Counters that are not mid-count are reset, so they start from their configured
				// values.
				foreach (RectTransform item in BuildAreaObjects)
				{
					CreateCounter VCCounter = item.GetComponent<CreateCounter>();

					if (VCCounter != null)
					{
						if (!VCCounter.isCounting)
						{
							VCCounter.CounterReset();
						}
					}
				}

				// Index 0 is the start object, so this is a fresh start. The first node comes from
				// the start connection, and its position in BuildAreaObjects becomes the index
				// Update runs.
				if (m_currentIndex == 0)
				{
					m_currentNode = m_startGameObject.GetComponent<checkConection>().objectConnected;
					if (m_currentNode == null)
					{
						stopThePlayback();
						return;
					}
					else
						m_currentIndex = BuildAreaObjects.IndexOf(m_currentNode.GetComponent<RectTransform>());     //find the index
				}

				// The timeline reset and the hiding of graph lines happen only on the transition
				// into running, not on the Play calls made by SkipToNext.
				if (!m_behavior_is_running)
				{
					TimeLineReset();
					m_bb.timeLine.TimelineGraphLinesActiveSet(false);
					m_behavior_is_running = true;
				}
			}
		}
		else
		{
			stopThePlayback();
		}
	}

	/// <summary>
	/// Schedules Play for playTriggerDuration seconds later; PlayTriggerCheck tests it each frame.
	/// Calling this again before it fires pushes the time back. For example, at Time.time 10, Play
	/// runs on the first frame at or after 11.
	/// </summary>
	public void PlayTrigger()
	{
		playTriggerTimer = Time.time+playTriggerDuration;
	}

	/// <summary>
	/// Fires the pending delayed Play once and clears the timer so it does not repeat.
	/// </summary>
	private void PlayTriggerCheck()
	{
		if (playTriggerTimer != 0f)
		{
			if (playTriggerTimer <= Time.time)
			{
				playTriggerTimer = 0f;
				Play();
			}
		}
	}

	public void Play()
	{
		OnPlay(true);
	}

	public void Stop()
	{
		OnPlay(false);
	}

	/// <summary>
	/// Advances playback after a node completes. Under AND logic it returns while either check slot
	/// still holds a node, unless the else branch fired. Otherwise it removes the run marker and
	/// follows the else link when m_elseTriggered is set, or the normal link when it is not. It
	/// then either restarts through Play with the new index or stops playback when the link is
	/// empty.
	/// </summary>
	void SkipToNext()
	{
		if (m_logicAND)
		{
			if ((m_checkNodeOne != null) || (m_checkNodeTwo != null))
			{
				if (!m_elseTriggered)
					return;
			}
		}

		// The marker lives under the current node, so it is removed before m_currentIndex changes.
		DestroyRunComponentObj(m_currentIndex);

		// Clearing this lets Update start the next node on the following frame.
		m_somethingIsRunning = false;

		if (m_elseTriggered)
		{
			if (GetNextElseNode())
			{
				m_checkNodeOne = null;
				m_checkNodeTwo = null;
				m_logicAND = false;
				// Play runs before the index update; m_currentIndex is still non-zero here, so
				// OnPlay leaves it alone.
				Play();
				m_currentIndex = BuildAreaObjects.IndexOf(m_currentNode.GetComponent<RectTransform>());  // find the index from build area object in subroutine page
				m_elseTriggered = false;
				m_elseNode = null;
			}
			else
			{
				stopThePlayback();
				Stop();
			}
		}
		else if (GetNextNode())
		{
			m_checkNodeOne = null;
			m_checkNodeTwo = null;
			m_logicAND = false;
			Play();
			m_currentIndex = BuildAreaObjects.IndexOf(m_currentNode.GetComponent<RectTransform>());  // find the index from build area object in subroutine page
			m_elseTriggered = false;
			m_elseNode = null;
		}
		else
		{
			stopThePlayback();
			Stop();
		}
	}

	/// <summary>
	/// Polled every m_crInterval while an animation or audio node plays. When the timeline reports
	/// that playback has stopped, the Anim check slot is cleared and playback moves on.
	/// </summary>
	void AnimationState()
	{
		if (!m_behavior_is_running)
		{
			stopThePlayback();
		}
		else if (!m_bb.timeLine.AnimisPlaying)
		{
			EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.Anim);
			stopAnimation();
			SkipToNext();
		}
	}

	/// <summary>
	/// Stops the timeline and its audio and cancels the animation poll. If RunBehaviorAnim hid the
	/// robot feet, it shows them again, and when offline it also restores the saved camera depth.
	/// </summary>
	void stopAnimation() {
		if (m_bb.timeLine != null)
		{
			m_bb.timeLine.playPause.Stop();
			m_bb.timeLine.goAudioSource.Stop();
		}

		CancelInvoke("AnimationState");
		buildBehavior.ANIM_PLAY = true;
		if (m_robotIndex > -1) {
			if ( buildBehavior.isOffline ) {
				Camera robotCam = GetRobotCamera();
				robotCam.depth = lastCameraDepth;
			}
			m_robotFeet[m_robotIndex].SetActive(true);
			m_robotIndex = -1;
		}
	}

	/// <summary>
	/// Polled every m_crInterval after the 2 s start delay set by RunMeccabrain. m_meccabrainOn is
	/// already true on the first tick, so a brain LED node lasts about two seconds.
	/// </summary>
	void MeccabrainState()
	{
		if (!m_behavior_is_running)
		{
			stopThePlayback();
		}
		else if (m_meccabrainOn)
		{
			EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.Meccabrain);
			stopMeccabrain();
			SkipToNext();
		}
	}

	void stopMeccabrain()
	{
		m_meccabrainOn = false;
		CancelInvoke("MeccabrainState");
	}

	/// <summary>
	/// Polled during a LIM animation. It schedules stopCountTime once, m_myTimer seconds ahead, and
	/// the IsInvoking guard keeps later ticks from rescheduling it.
	/// </summary>
	void TimerState()
	{
		if (!m_behavior_is_running)
		{
			stopThePlayback();
		}
		else if (!IsInvoking("stopCountTime"))
		{
			Invoke("stopCountTime", m_myTimer);
		}
	}

    /// <summary>
    /// Called once per second by the InvokeRepeating that RunTimer starts; it counts down each
    /// timer in the check slots and in the else slot. For example, TimerSeconds 3 reaches 0 on the
    /// third tick, about 3 s after the node started, and stopCountTime then ends the node. An else
    /// timer that reaches 0 sets m_elseTriggered, so SkipToNext takes the else link.
    /// </summary>
    void UpdateTimer()
    {
        if (!m_behavior_is_running)
        {
            stopThePlayback();
        }
        else
        {
            if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Timer))
            {
                CreateTimerEditor newTimer = m_checkNodeOne.GetComponent<CreateTimerEditor>();
                newTimer.CurrentSeconds--;
                if (newTimer.CurrentSeconds <= 0)
                {
                    newTimer.IsCounting = false;
                    m_checkNodeOne = null;
                    stopCountTime();
                }
            }

            if (CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Timer))
            {
                CreateTimerEditor newTimer = m_checkNodeTwo.GetComponent<CreateTimerEditor>();
                newTimer.CurrentSeconds--;
                if (newTimer.CurrentSeconds <= 0)
                {
                    newTimer.IsCounting = false;
                    m_checkNodeTwo = null;
                    stopCountTime();
                }
            }

            if (ElseIsType(BehaviorNodeTypes.BehaviorNodeType.Timer))
            {
                CreateTimerEditor newTimer = m_elseNode.GetComponent<CreateTimerEditor>();
                newTimer.CurrentSeconds--;
                if (newTimer.CurrentSeconds <= 0)
                {
                    m_elseTriggered = true;
                    newTimer.IsCounting = false;
                    stopCountTime();
                }
            }
        }
    }

	/// <summary>
	/// Shared completion path for timer and LIM nodes.
	/// </summary>
	void stopCountTime()
	{
		stopTimer();
		SkipToNext();
	}
    /// <summary>
    /// Under AND logic it returns while a timer is still in either check slot, so UpdateTimer keeps
    /// ticking. Otherwise it clears the LIM duration, restores the link states saved by
    /// GetLIMInfoCallback and cancels both polls.
    /// </summary>
    void stopTimer() {
        if ( m_logicAND && !m_elseTriggered ) {
            if ( CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Timer) ||
                 CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Timer) ) {
                return; // Ignore node that isn't done
            }
        }
		m_myTimer = 0f;
		if ( limAnimationActive ) {
			m_bb.timeLine.SC.BLE.setWriteState(servoWriteStateSave);
			m_bb.timeLine.SC.BLE.setUpdateState(servoUpdateStateSave);
			limAnimationActive = false;
		}
		CancelInvoke("UpdateTimer");
		CancelInvoke("TimerState");
	}

	/// <summary>
	/// Ticks once per second. While the counter has counts left and its currentIndex is positive,
	/// each tick consumes one count, and a connected else link is taken at once. When the counts
	/// run out, the normal link is followed. For example, with CurrentCounter 2 and an else link,
	/// the first tick leaves 1 and follows the else link.
	/// </summary>
	void CounterState()
	{
		if (!m_behavior_is_running)
		{
			stopThePlayback();
		}
		else if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Counter))
		{
			CreateCounter counter = m_checkNodeOne.GetComponent<CreateCounter>();

			if (counter.CurrentCounter > 0 && counter.currentIndex > 0)
			{
				counter.CurrentCounter -= 1;
				
				if(counter.GetComponent<checkConection>().elseConnected != null)				
				{
					m_checkNodeOne = null;
					CancelInvoke("CounterState");
					m_elseTriggered = true;
					SkipToNext();
				}
						
			}
			else
			{
				// No counts left: counting stops and playback follows the normal link.
				m_checkNodeOne = null;
				counter.isCounting = false;
				CancelInvoke("CounterState");
				SkipToNext();
			}
		}
	}

	/// <summary>
	/// Polled every m_crInterval. Each time-of-day check in slot one or two is tested against the
	/// current local time. A pass ends the node along the normal link; a fail with an else
	/// connection takes the else link; a fail without one shows the waiting popup and keeps
	/// polling.
	/// </summary>
	void TimeOfDayState()
	{
		if ( !m_behavior_is_running ) {
			stopThePlayback();
		}
		else {

			if ( CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.TimeOfDay) ) {
				CreateTimeOfDayEditor dayData = m_checkNodeOne.GetComponent<CreateTimeOfDayEditor>();
				bool timePasses = dayData.CheckPassState(DateTime.Now);
				
				if ( timePasses ) {
					// Slot one is cleared only under AND logic when slot two also holds a
					// time-of-day check.
					if ( m_logicAND && CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.TimeOfDay) )
						m_checkNodeOne = null;
					StopTimeOfDay();
				}
				else {
					if ( m_checkNodeOne.GetComponent<checkConection>().elseConnected != null ) {
						m_elseTriggered = true;
						StopTimeOfDay();
					}
					else {					
						ShowTimeOfDayPopup(dayData);
					}
				}
				
			}
			
			if ( CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.TimeOfDay) ) {
				CreateTimeOfDayEditor dayData = m_checkNodeTwo.GetComponent<CreateTimeOfDayEditor>();
				bool timePasses = dayData.CheckPassState(DateTime.Now);
				
				if ( timePasses ) {
					// Same condition as for slot one, and it again tests slot two's type.
					if ( m_logicAND && CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.TimeOfDay) )
						m_checkNodeTwo = null;
					StopTimeOfDay();
				}
				else {
					if ( m_checkNodeTwo.GetComponent<checkConection>().elseConnected != null ) {
						m_elseTriggered = true;
						StopTimeOfDay();
					}
					else {					
						ShowTimeOfDayPopup(dayData);
					}
				}
				
			}
			
		}
	
	}
	
	/// <summary>
	/// Creates the waiting popup at most once while it exists; StopTimeOfDay destroys it.
	/// </summary>
	void ShowTimeOfDayPopup(CreateTimeOfDayEditor dayData)
	{
		if ( m_timeOfDayDisplay == null ) {
			GameObject dayPopup = GameObject.Instantiate(timeOfDayPrefab);
			m_timeOfDayDisplay = dayPopup.GetComponent<TimeOfDayDisplay>();
			m_timeOfDayDisplay.Initialize(dayData);
			Radical.SetParent(dayPopup.transform, BehaviorBuilderPage.Instance.gameObject, false);
		}
	}
	
	
	/// <summary>
	/// CleanUpPlayback passes skip as false, because stopping playback must not advance to another
	/// node.
	/// </summary>
	void StopTimeOfDay(bool skip=true)
	{
		CancelInvoke("TimeOfDayState");
		
		if ( m_timeOfDayDisplay != null ) {
			GameObject.Destroy(m_timeOfDayDisplay.gameObject);
		}

		if ( skip ) {
			SkipToNext();
		}
	}	

	/// <summary>
	/// Full stop that acts only while running. It removes the run marker, rewinds to index 0,
	/// clears the LIM callback and all node state, and shows the bottom menu again. When playback
	/// is already stopped it does nothing, so the Stop that follows it in several places has no
	/// further effect.
	/// </summary>
	void stopThePlayback()
	{
		if (m_behavior_is_running)
		{
			// Must run before m_currentIndex is reset, because the marker hangs under the current
			// node.
			DestroyRunComponentObj(m_currentIndex);
			m_currentIndex = 0;
			m_somethingIsRunning = false;
			m_behavior_is_running = false;
			m_bb.timeLine.SC.BLE.getLIMInfoCallback = null;
			CleanUpPlayback();
			m_checkNodeOne = null;
			m_checkNodeTwo = null;
			m_logicAND = false;

			m_elseNode = null;
			m_elseTriggered = false;
			PageManagerSingleton.Instance.bottomMenu.OffScreen(false);
			this.m_comboWarning.ShowWarning(false, Vector3.zero);
		}
	}

	/// <summary>
	/// Calls the stop method for each node kind, whichever kinds are active. StopButtonTrigger and
	/// StopTextDisplay receive null, so all of their popups are removed; StopTimeOfDay is told not
	/// to advance.
	/// </summary>
	void CleanUpPlayback()
	{
		stopTimer();
		stopMeccabrain();
		stopAnimation();
		stopEyeLeds();
		stopServoLeds();
		OutputServoStop();
		OutputMotorsStop();
		stopAllMotors();
		StopServoTrigger();
		StopMeccaBrainTrigger();
		StopVoiceTrigger();
		StopButtonTrigger(null);
		StopTextDisplay(null);
		StopTimeOfDay(false);
	}

	/// <summary>
	/// Sends STOP with speed 0 to every roller address on the page. OutputMotorsStop only cancels
	/// its poll, so this is where the rollers receive STOP.
	/// </summary>
	void stopAllMotors()
	{
		foreach (ComponentAddress it in BehaviorBuilderPage.Instance.ComponentAddresses(COMPONENT.ROLLER).Values)
		{
			OutputMotorExecute(RollerComponent.DIRECTION.STOP, m_bb.timeLine.currentFrame, it.module, it.slot, 0);
		}
	}

	/// <summary>
	/// Called from Update after playback has stopped. It resets each counter that RunCounter
	/// registered and then forgets them.
	/// </summary>
	void stopAllCounters()
	{
		m_resetCounters = false;
		for (int i = 0; i < m_counters.Count; i++)
		{
			m_counters[i].IsCounting = false;
			m_counters[i].CounterReset();
		}
		m_counters.Clear();
		CancelInvoke("CounterState");
	}

	/// <summary>
	/// Polled every m_crInterval after the fade duration chosen in RunEyeLight; the first tick ends
	/// the node.
	/// </summary>
	void eyeLightState()
	{
		if (!m_behavior_is_running)
		{
			stopThePlayback();
		}
		else if (m_eyeLightOn)
		{
			EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.EyeLight);
			stopEyeLeds();
			SkipToNext();
		}
	}

	void stopEyeLeds()
	{
		m_eyeLightOn = false;
		CancelInvoke("eyeLightState");
	}

	/// <summary>
	/// Polled after the 2 s delay set by RunServoLED; the first tick ends the node.
	/// </summary>
	void LedServoState()
	{
		if (!m_behavior_is_running)
		{
			stopThePlayback();
		}
		else if (m_ledServoOn)
		{
			EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.ServoLED);
			stopServoLeds();
			SkipToNext();
		}
	}

	void stopServoLeds()
	{
		m_ledServoOn = false;
		CancelInvoke("LedServoState");
	}

	/// <summary>
	/// Drone robots get the color at once; other robots get a servo frame event on the timeline at
	/// currentFrame.
	/// </summary>
	void turnOnLedServo(Color myColor, int currentFrame, int module, int slot)
	{
        if (m_bb.timeLine.SC.BLE.IsDrone())
        {
            m_bb.timeLine.SC.setServoColor(module, slot, myColor);
        }
        else
        {
            ServoFrameEvent frame = new ServoFrameEvent();
            frame.color = myColor;

            m_bb.timeLine.InsertFrameEvent(frame, currentFrame, module, slot);
        }
    }

	/// <summary>
	/// Counts m_servoCounter down once per m_crInterval and ends the node when it reaches 0. For
	/// drones that happens on the first tick, because only non-drone turn-ons set the counter.
	/// </summary>
	void OutputServoState()
	{
		if (!m_behavior_is_running)
		{
			stopThePlayback();
		}
		else if (m_servoOn)
		{
            if (m_servoCounter > 0)
            {
                m_servoCounter--;
            }
            else
            {
                EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.OutputServo);
                OutputServoStop();
                SkipToNext();
            }
		}
	}

	void OutputServoStop()
	{
        m_servoOn = false;
        m_servoCounter = 0;
        CancelInvoke("OutputServoState");
    }

	/// <summary>
	/// Non-drone robots get the same angle written into four consecutive timeline frames. The
	/// counter becomes currentFrame + 3 whenever currentFrame + 1 exceeds it. For example,
	/// currentFrame 10 with counter 0 gives 13 countdown ticks, about 2.6 s at the 0.2 s interval.
	/// </summary>
	void OutputServoTurnOn(float angle, int currentFrame, int module, int slot)
	{
        if (m_bb.timeLine.SC.BLE.IsDrone())
        {
            m_bb.timeLine.SC.setServo(module, slot, angle);
        }
        else
        {
            Debug.Log("output servo turn on:" + angle + " : " + currentFrame + " : " + module + " : " + slot);
            ServoFrameEvent frame = new ServoFrameEvent();
            frame.angle = angle;

			m_bb.timeLine.InsertFrameEvent(frame, currentFrame, module, slot);
			m_bb.timeLine.InsertFrameEvent(frame, currentFrame+1, module, slot);
			m_bb.timeLine.InsertFrameEvent(frame, currentFrame+2, module, slot);
			m_bb.timeLine.InsertFrameEvent(frame, currentFrame+3, module, slot);

			if(currentFrame+1 > m_servoCounter)
				m_servoCounter = currentFrame+3;
        }
	}

	/// <summary>
	/// First called after the longest motor duration set by RunOutputMotor, so the node ends on
	/// that tick.
	/// </summary>
	void OutputMotorsState()
	{
		if (!m_behavior_is_running)
		{
			stopThePlayback();
		}
		else if (m_motorsOn)
		{
			EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.OutputMotor);
			OutputMotorsStop();
			SkipToNext();
		}
	}

	void OutputMotorsStop()
	{
		m_motorsOn = false;
		CancelInvoke("OutputMotorsState");
	}

	/// <summary>
	/// Drone robots map slot 0 to the left drive and any other slot to the right, passing forward
	/// and backward flags so that STOP clears both; speed is not used on that path. Other robots
	/// get a roller frame event on the timeline.
	/// </summary>
	void OutputMotorExecute(RollerComponent.DIRECTION direction, int currentFrame, int module, int slot, float speed)
	{
		if (m_bb.timeLine.SC.BLE.IsDrone())
		{
			if (slot == 0)
			    m_bb.timeLine.SC.setMoveLeft(RollerComponent.DIRECTION.FORWARD == direction, RollerComponent.DIRECTION.BACKWARD == direction);
			else
                m_bb.timeLine.SC.setMoveRight(RollerComponent.DIRECTION.FORWARD == direction, RollerComponent.DIRECTION.BACKWARD == direction);
		}
		else
		{
			RollerFrameEvent frame = new RollerFrameEvent();
			frame.direction = direction;
			frame.speed = speed;

			m_bb.timeLine.InsertFrameEvent(frame, currentFrame, module, slot);
		}
	}

	/// <summary>
	/// Robot callback carrying a LIM's info; in the editor it is also called directly with 5 s. It
	/// unregisters itself, pauses the timeline, saves and then disables the link write and update
	/// states, plays the LIM, and starts TimerState so the node ends after the reported duration.
	/// </summary>
	public void GetLIMInfoCallback(byte lim, float duration, string name) {
		m_myTimer = duration;
		m_bb.timeLine.SC.BLE.getLIMInfoCallback = null;
		// myLIM is parsed from the current node's file path and appears only in the log message.
		fileObjectInformation VCinfo = BuildAreaObjects[m_currentIndex].GetComponent<fileObjectInformation>();
		byte myLIM = (byte)Convert.ToInt32(VCinfo.MyInfoFile.filePath);
		Debug.Log("Playing LIM ("+lim+") "+myLIM+" for "+m_myTimer);
		m_bb.timeLine.PlayPause(false);
		servoWriteStateSave = m_bb.timeLine.SC.BLE.getWriteState();
		m_bb.timeLine.SC.BLE.setWriteState(false);
		servoUpdateStateSave = m_bb.timeLine.SC.BLE.getUpdateState();
		m_bb.timeLine.SC.BLE.setUpdateState(false);
		limAnimationActive = true;
		m_bb.timeLine.SC.BLE.playLIM(lim);
		if (!IsInvoking("TimerState"))
		{
			InvokeRepeating("TimerState", 0f, m_crInterval);
		}
	}

	/// <summary>
	/// Converts a raw servo position from the robot link into degrees between -90 and 90. For
	/// example, raw 128 gives (128 - 24) * 0.0048076925 = 0.5, then 0.5 * 180 - 90 = 0, which
	/// negates to 0. Raw 24 gives 0, then -90, which negates to 90. Results outside the range are
	/// clamped.
	/// </summary>
	float servoToAngle(int index) {
		var pos = m_bb.timeLine.SC.BLE.actualPos[index];
		
		pos = (pos - 24) * 0.0048076925f;
		pos = pos * 180 - 90;
		pos = -pos;
		pos = Mathf.Clamp(pos, -90, 90);
		return pos;
	}

	/// <summary>
	/// Polled every m_crInterval after a 1 s delay. Offline, a servo check passes immediately.
	/// Otherwise a servo index from 0 to 7 registers CheckServoPos as the position callback and, on
	/// first use, saves and disables link writes. Any other index abandons a check-slot trigger or,
	/// for the else slot, takes the else branch.
	/// </summary>
	void CheckServoTrigger()
	{
        if (!m_behavior_is_running)
        {
            stopThePlayback();
        }
        else
        {
            if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Servo))
            {
                if (buildBehavior.isOffline)
                {
                    servoTriggerActive = true;
                    m_checkNodeOne = null;
                    StopServoTrigger();
                    SkipToNext();
                    return;
                }
                TriggerServo servo = m_checkNodeOne.GetComponent<TriggerServo>();
                int servoIndex = m_bb.timeLine.SC.getServoIndex(servo.servoAddress.module, servo.servoAddress.slot);

                if (servoIndex >= 0 && servoIndex < 8)
                {
                    m_bb.timeLine.SC.BLE.getServoPosCallback = CheckServoPos;
                    if (!servoTriggerActive)
                    {
                        servoTriggerActive = true;
                        servoWriteStateSave = m_bb.timeLine.SC.BLE.getWriteState();
                        m_bb.timeLine.SC.BLE.setWriteState(false);
                    }
                }
                else
                {
                    m_checkNodeOne = null;
                    StopServoTrigger();
                }
            }

            if (CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Servo))
            {
                if (buildBehavior.isOffline)
                {
                    servoTriggerActive = true;
                    m_checkNodeTwo = null;
                    StopServoTrigger();
                    SkipToNext();
                    return;
                }
                TriggerServo servo = m_checkNodeTwo.GetComponent<TriggerServo>();
                int servoIndex = m_bb.timeLine.SC.getServoIndex(servo.servoAddress.module, servo.servoAddress.slot);

                if (servoIndex >= 0 && servoIndex < 8)
                {
                    m_bb.timeLine.SC.BLE.getServoPosCallback = CheckServoPos;
                    if (!servoTriggerActive)
                    {
                        servoTriggerActive = true;
                        servoWriteStateSave = m_bb.timeLine.SC.BLE.getWriteState();
                        m_bb.timeLine.SC.BLE.setWriteState(false);
                    }
                }
                else
                {
                    m_checkNodeTwo = null;
                    StopServoTrigger();
                }
            }

			if (ElseIsType(BehaviorNodeTypes.BehaviorNodeType.Servo))
			{
				TriggerServo servo = m_elseNode.GetComponent<TriggerServo>();
				int servoIndex = m_bb.timeLine.SC.getServoIndex(servo.servoAddress.module, servo.servoAddress.slot);
				
				if (servoIndex >= 0 && servoIndex < 8)
				{
					m_bb.timeLine.SC.BLE.getServoPosCallback = CheckServoPos;
					if (!servoTriggerActive)
					{
						servoTriggerActive = true;
						servoWriteStateSave = m_bb.timeLine.SC.BLE.getWriteState();
						m_bb.timeLine.SC.BLE.setWriteState(false);
					}
				}
				else
				{
					m_elseTriggered = true;
					StopServoTrigger();
				}
			}
		}
	}

	/// <summary>
	/// Runs on each position report. A trigger passes only if every comparison holds, and the loop
	/// stops at the first false one. For example, angle 30 with inputs "higher 10" and "less 20"
	/// fails on the second input. A trigger with no inputs passes on the first report.
	/// </summary>
	void CheckServoPos()
	{
		if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Servo))
		{
			TriggerServo servoTrigger = m_checkNodeOne.GetComponent<TriggerServo>();
			int servoIndex = m_bb.timeLine.SC.getServoIndex(servoTrigger.servoAddress.module, servoTrigger.servoAddress.slot);
			float servoAngle = servoToAngle(servoIndex);
            bool result = true;

			foreach (ServoComparison servo in servoTrigger.inputs)
			{
				
				switch (servo.operation)
				{
					case LogicOp.higher:
						result = servoAngle > servo.angle;
						Debug.Log("Got " + servoAngle + " > " + servo.angle + " = " + result);
						break;
					case LogicOp.less:
						result = servoAngle < servo.angle;
						Debug.Log("Got " + servoAngle + " < " + servo.angle + " = " + result);
						break;
				}
				if(result==false)
					break;

			}
			if (result)
			{
				m_checkNodeOne = null;
				StopServoTrigger();
				SkipToNext();
			}
		}

        if (CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Servo))
		{
			TriggerServo servoTrigger = m_checkNodeTwo.GetComponent<TriggerServo>();
			int servoIndex = m_bb.timeLine.SC.getServoIndex(servoTrigger.servoAddress.module, servoTrigger.servoAddress.slot);
			float servoAngle = servoToAngle(servoIndex);
            bool result = true;

			foreach (ServoComparison servo in servoTrigger.inputs)
			{
				
				switch (servo.operation)
				{
					case LogicOp.higher:
						result = servoAngle > servo.angle;
						Debug.Log("Got " + servoAngle + " > " + servo.angle + " = " + result);
						break;
					case LogicOp.less:
						result = servoAngle < servo.angle;
						Debug.Log("Got " + servoAngle + " < " + servo.angle + " = " + result);
						break;
				}
				if(result==false)
					break;

			}
			if (result)
			{
				m_checkNodeTwo = null;
				StopServoTrigger();
				SkipToNext();
			}
        }

        // For the else slot, a pass sets m_elseTriggered, so SkipToNext takes the else link.
        if (ElseIsType(BehaviorNodeTypes.BehaviorNodeType.Servo))
        {
            TriggerServo servoTrigger = m_elseNode.GetComponent<TriggerServo>();
            int servoIndex = m_bb.timeLine.SC.getServoIndex(servoTrigger.servoAddress.module, servoTrigger.servoAddress.slot);
            float servoAngle = servoToAngle(servoIndex);
            bool result = true;

            foreach (ServoComparison servo in servoTrigger.inputs)
            {
                
                switch (servo.operation)
                {
                    case LogicOp.higher:
                        result = servoAngle > servo.angle;
                        Debug.Log("Got " + servoAngle + " > " + servo.angle + " = " + result);
                        break;
                    case LogicOp.less:
                        result = servoAngle < servo.angle;
                        Debug.Log("Got " + servoAngle + " < " + servo.angle + " = " + result);
                        break;
                }
                if(result==false)
                    break;

            }
            if (result)
            {
                m_elseTriggered = true;
                StopServoTrigger();
                SkipToNext();
            }
        }
	}

	/// <summary>
	/// Under AND logic it returns while either slot still holds a servo check, which keeps the poll
	/// and the callback alive. Otherwise it cancels polling and, if a trigger disabled link writes,
	/// removes the callback and restores the saved write state.
	/// </summary>
	void StopServoTrigger()
	{
		if ( m_logicAND && !m_elseTriggered ) {
			if ( CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Servo) ) {
				return; // Ignore node that isn't done
			}

			if ( CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Servo) ) {
				return; // Ignore node that isn't done
			}
		}
		CancelInvoke("CheckServoTrigger");
		if (servoTriggerActive) {
			m_bb.timeLine.SC.BLE.getServoPosCallback = null;
			m_bb.timeLine.SC.BLE.setWriteState(servoWriteStateSave);
			servoTriggerActive = false;
		}
	}

	/// <summary>
	/// Robot callback while a brain button trigger waits. It ignores its parameters and reads the
	/// link's current button flags instead. Only when a pressed button is one the trigger accepts
	/// does it record which buttons are down and swap the callback to the release handler.
	/// </summary>
	void CheckMeccaBrainButtonDown(bool blue, bool red, bool green, bool yellow)
	{
		TriggerMeccaBrain meccaBrainTrigger = BuildAreaObjects[m_currentIndex].GetComponent<TriggerMeccaBrain>();
		if ( meccaBrainTrigger.BlueBtn && m_bb.timeLine.SC.BLE.meccaBlueButton ||
		     meccaBrainTrigger.GreenBtn && m_bb.timeLine.SC.BLE.meccaGreenButton ||
		     meccaBrainTrigger.RedBtn && m_bb.timeLine.SC.BLE.meccaRedButton ||
		     meccaBrainTrigger.YellowBtn && m_bb.timeLine.SC.BLE.meccaYellowButton )
		{
			waitForBlue = meccaBrainTrigger.BlueBtn && m_bb.timeLine.SC.BLE.meccaBlueButton;
			waitForRed = meccaBrainTrigger.RedBtn && m_bb.timeLine.SC.BLE.meccaRedButton;
			waitForGreen = meccaBrainTrigger.GreenBtn && m_bb.timeLine.SC.BLE.meccaGreenButton;
			waitForYellow = meccaBrainTrigger.YellowBtn && m_bb.timeLine.SC.BLE.meccaYellowButton;
			m_bb.timeLine.SC.BLE.OnMeccaBrainButtonsChanged = new Action<bool, bool, bool, bool>(CheckMeccaBrainButtonUp);
		}
	}

	/// <summary>
	/// Each recorded button is cleared once the link reports it up. When all are up, the first
	/// reported button the trigger accepts, checked in the order blue, red, green, yellow, goes to
	/// SetSelectedNode with its arrow index (5, 7, 4, 6, as in AddNodeFromJSON). The trigger then
	/// stops and playback advances.
	/// </summary>
	void CheckMeccaBrainButtonUp(bool blue, bool red, bool green, bool yellow)
	{
		TriggerMeccaBrain meccaBrainTrigger = BuildAreaObjects[m_currentIndex].GetComponent<TriggerMeccaBrain>();
		checkConection conn = meccaBrainTrigger.GetComponent<checkConection>();

		waitForBlue = waitForBlue && m_bb.timeLine.SC.BLE.meccaBlueButton;
		waitForRed = waitForRed && m_bb.timeLine.SC.BLE.meccaRedButton;
		waitForGreen = waitForGreen && m_bb.timeLine.SC.BLE.meccaGreenButton;
		waitForYellow = waitForYellow && m_bb.timeLine.SC.BLE.meccaYellowButton;

		if ( !waitForBlue && !waitForRed && !waitForGreen && !waitForYellow ) {

			if ( blue && meccaBrainTrigger.BlueBtn ) {
				conn.SetSelectedNode(5);
			}
			else if ( red && meccaBrainTrigger.RedBtn ) {
				conn.SetSelectedNode(7);
			}
			else if ( green && meccaBrainTrigger.GreenBtn ) {
				conn.SetSelectedNode(4);
			}
			else if ( yellow && meccaBrainTrigger.YellowBtn ) {
				conn.SetSelectedNode(6);
			}

			StopMeccaBrainTrigger();
			SkipToNext();
		}
	}

	/// <summary>
	/// Polled every 0.05 s, and every 0.5 s it toggles the LEDs of the accepted buttons. Offline it
	/// does not wait: it selects the first accepted color, in the order blue, red, green, yellow,
	/// that has a node at its index, then advances even if none matched.
	/// </summary>
	void CheckMeccaBrainTrigger()
	{
        if (!m_behavior_is_running)
        {
            stopThePlayback();
        }
        else
        {
			if ( Time.time >= meccaBrainFlashTime ) {
				meccaBrainFlashOn = !meccaBrainFlashOn;
				meccaBrainFlashTime = Time.time + 0.5f;

				if ( meccaBrainFlashOn ) {
					TriggerMeccaBrain meccaBrainTrigger = BuildAreaObjects[m_currentIndex].GetComponent<TriggerMeccaBrain>();
					ShowMeccaBrainLeds(meccaBrainTrigger.BlueBtn,
					                   meccaBrainTrigger.RedBtn,
					                   meccaBrainTrigger.GreenBtn,
					                   meccaBrainTrigger.YellowBtn);
				}
				else {
					ShowMeccaBrainLeds(false, false, false, false);
				}
			}

			if ( buildBehavior.isOffline ) {
				TriggerMeccaBrain meccaBrainTrigger = BuildAreaObjects[m_currentIndex].GetComponent<TriggerMeccaBrain>();
				checkConection conn = meccaBrainTrigger.GetComponent<checkConection>();
				
				if     ( meccaBrainTrigger.BlueBtn && conn.HasNodeAtIndex(5)) {
					conn.SetSelectedNode(5);
				}
				else if ( meccaBrainTrigger.RedBtn && conn.HasNodeAtIndex(7)) {
					conn.SetSelectedNode(7);
				}
				else if ( meccaBrainTrigger.GreenBtn && conn.HasNodeAtIndex(4)) {
					conn.SetSelectedNode(4);
				}
				else if ( meccaBrainTrigger.YellowBtn && conn.HasNodeAtIndex(6)) {
					conn.SetSelectedNode(6);
				}

				StopMeccaBrainTrigger();
				SkipToNext();
			}

		}
	}

	/// <summary>
	/// Detaches the button callback, turns off any lit flash LEDs and clears the recorded-button
	/// flags.
	/// </summary>
	void StopMeccaBrainTrigger()
	{
		CancelInvoke("CheckMeccaBrainTrigger");
		m_bb.timeLine.SC.BLE.OnMeccaBrainButtonsChanged = null;
		if ( meccaBrainFlashOn ) {
			ShowMeccaBrainLeds(false, false, false, false);
			meccaBrainFlashOn = false;
		}
		waitForBlue = false;
		waitForRed = false;
		waitForGreen = false;
		waitForYellow = false;
	}

	/// <summary>
	/// For the on-screen short and tall models, each brain LED's switch is called only when its on
	/// state differs from the requested one, so repeated calls with the same values change nothing.
	/// MODEL.OTHER sends the four states to the hardware instead.
	/// </summary>
	void ShowMeccaBrainLeds(bool blue, bool red, bool green, bool yellow)
    {
        if (AnimationBuilderPage.instance.model == PelrolixConfig.MODEL.SHORT)
        {
            if ((blue && !(rb_lights_short.mcb_b_light.on)) || (!blue && rb_lights_short.mcb_b_light.on))
                rb_lights_short.mcb_b_light.switchLedMeccabrain_BB();

            if ((red && !(rb_lights_short.mcb_r_light.on)) || (!red && rb_lights_short.mcb_r_light.on))
                rb_lights_short.mcb_r_light.switchLedMeccabrain_BB();

            if ((green && !(rb_lights_short.mcb_g_light.on)) || (!green && rb_lights_short.mcb_g_light.on))
                rb_lights_short.mcb_g_light.switchLedMeccabrain_BB();

            if ((yellow && !(rb_lights_short.mcb_y_light.on)) || (!yellow && rb_lights_short.mcb_y_light.on))
                rb_lights_short.mcb_y_light.switchLedMeccabrain_BB();
        }
       else if (AnimationBuilderPage.instance.model == PelrolixConfig.MODEL.TALL)
        {
            if ((blue && !(rb_lights_tall.mcb_b_light.on)) || (!blue && rb_lights_tall.mcb_b_light.on))
                rb_lights_tall.mcb_b_light.switchLedMeccabrain_BB();

            if ((red && !(rb_lights_tall.mcb_r_light.on)) || (!red && rb_lights_tall.mcb_r_light.on))
                rb_lights_tall.mcb_r_light.switchLedMeccabrain_BB();

            if ((green && !(rb_lights_tall.mcb_g_light.on)) || (!green && rb_lights_tall.mcb_g_light.on))
                rb_lights_tall.mcb_g_light.switchLedMeccabrain_BB();

            if ((yellow && !(rb_lights_tall.mcb_y_light.on)) || (!yellow && rb_lights_tall.mcb_y_light.on))
                rb_lights_tall.mcb_y_light.switchLedMeccabrain_BB();


        }
        else if (AnimationBuilderPage.instance.model == PelrolixConfig.MODEL.OTHER)
        {
            m_bb.timeLine.SC.setPCBLEDs(blue, red, green, yellow);
        }


		
	}

	/// <summary>
	/// Repeats every 0.05 s to keep word detection turned on while a voice trigger waits.
	/// </summary>
	void CheckVoiceTrigger()
	{
		WordDetection wordDetect = GameObject.Find("WordDetection").GetComponent<WordDetection>();
		wordDetect.detectionActive = true;
	}

	/// <summary>
	/// Under AND logic it keeps listening while either slot still holds a voice check. Otherwise it
	/// stops passive recognition, disables detection and unsubscribes the handler that
	/// RunVoiceTrigger added.
	/// </summary>
	void StopVoiceTrigger()
	{
		if ( m_logicAND && !m_elseTriggered ) {
			if ( CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger) ) {
				return; // Ignore node that isn't done
			}

			if ( CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger) ) {
				return; // Ignore node that isn't done
			}
		}

		SpectrumMicrophone specMic = GameObject.Find("SpectrumMicrophone").GetComponent<SpectrumMicrophone>();
		specMic.StopPassiveRecognition();
		CancelInvoke("CheckVoiceTrigger");
		WordDetection wordDetect = GameObject.Find("WordDetection").GetComponent<WordDetection>();
		wordDetect.detectionActive = false;
		wordDetect.WordDetectedEvent -= WordDetectedHandler;
	}

	/// <summary>
	/// Called for each detected word; a missing or empty label is ignored. A label that matches a
	/// check slot's trigger removes that word, clears the slot and advances. A match on the else
	/// node takes the else branch instead.
	/// </summary>
	void WordDetectedHandler(object sender, WordDetection.WordEventArgs args)
	{
		print("here? " + args.Details + " : ");
		if (args.Details == null || string.IsNullOrEmpty(args.Details.Label))
			return;

		print(args.Details.Label);
		WordDetection wordDetect = GameObject.Find("WordDetection").GetComponent<WordDetection>();

		if ( CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger) ) {
			TriggerVoice detectTrigger = m_checkNodeOne.GetComponent<TriggerVoice>();
			if (args.Details.Label == detectTrigger.details.Label)
			{
				wordDetect.Words.Remove(detectTrigger.details);
				m_checkNodeOne = null;
				StopVoiceTrigger();
				SkipToNext();
			}
		}

		if ( CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger) ) {
			TriggerVoice detectTrigger = m_checkNodeTwo.GetComponent<TriggerVoice>();
			if (args.Details.Label == detectTrigger.details.Label)
			{
				wordDetect.Words.Remove(detectTrigger.details);
				m_checkNodeTwo = null;
				StopVoiceTrigger();
				SkipToNext();
			}
		}

		if ( ElseIsType(BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger) ) {
			TriggerVoice detectTrigger = m_elseNode.GetComponent<TriggerVoice>();
			if (args.Details.Label == detectTrigger.details.Label)
			{
				wordDetect.Words.Remove(detectTrigger.details);
				m_elseTriggered = true;
				StopVoiceTrigger();
				SkipToNext();
			}
		}
	}

	/// <summary>
	/// Creates a popup button for the trigger and lays all shown buttons out in a row. With n
	/// buttons the offset is (n - 1) * 100: the first button goes to minus that offset, the last to
	/// plus it, and the others to 0. For example, three buttons sit at -200, 0 and 200, and a
	/// single button sits at 0.
	/// </summary>
	void StartButtonTrigger(TriggerButton trigger)
	{
		GameObject btnPopup = GameObject.Instantiate(visualButtonPrefab);
		VisualDisplayButton displayBtn = btnPopup.GetComponent<VisualDisplayButton>();
		displayBtn.Initialize(trigger);
		Vector3 pos = btnPopup.transform.position;
		pos.y = 0;
		m_displayedButtons.Add(displayBtn);


		btnPopup.transform.position = pos;
		Radical.SetParent(btnPopup.transform, BehaviorBuilderPage.Instance.gameObject, false);

		for( int i = 0; i < m_displayedButtons.Count; ++i ) {
			VisualDisplayButton dBtn = m_displayedButtons[i];
			pos = dBtn.transform.localPosition;
			int posFromOffset = (m_displayedButtons.Count-1) * 100;
			if ( i == 0 ) {
				posFromOffset *= -1;
			}
			else if ( i == m_displayedButtons.Count-1 ) {
				// Do nothing
			}
			else {
				posFromOffset *= 0;
			}
			pos.x = posFromOffset;
			dBtn.transform.localPosition = pos;
		}

		Radical.SetParent(btnPopup.transform, BehaviorBuilderPage.Instance.gameObject, false);
	}

	public void CompleteButtonTrigger(TriggerButton trigger)
	{
		StopButtonTrigger(trigger);
		SkipToNext();
	}

	/// <summary>
	/// If the trigger is the else node, the else branch is marked as taken. A null trigger, non-AND
	/// logic or a taken else branch removes every popup. Under AND logic only the finished
	/// trigger's popup is removed and its check slot cleared, so SkipToNext keeps waiting for the
	/// other check.
	/// </summary>
	void StopButtonTrigger(TriggerButton trigger)
	{
		if ( trigger == m_elseNode ) {
			m_elseTriggered = true;
		}

		if ( trigger == null || !m_logicAND || m_elseTriggered ) {
			while( m_displayedButtons.Count > 0 ) {
				VisualDisplayButton dBtn = m_displayedButtons[0];
				m_displayedButtons.RemoveAt(0);
				GameObject.Destroy(dBtn.gameObject);
			}
		}
		else {
			for (int i = 0; i < m_displayedButtons.Count; ++i) {
				if ( m_displayedButtons[i].trigger == trigger ) {
					if ( m_checkNodeOne == trigger ) {
						m_checkNodeOne = null;
					}

					if ( m_checkNodeTwo == trigger ) {
						m_checkNodeTwo = null;
					}

					VisualDisplayButton dBtn = m_displayedButtons[i];
					m_displayedButtons.RemoveAt(i);
					GameObject.Destroy(dBtn.gameObject);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Stacks text popups downward 200 units apart: the first goes at +200 from the prefab's
	/// position, the second at 0 and the third at -200.
	/// </summary>
	void StartTextDisplay(TextNode tNode)
	{
		GameObject TextObj = GameObject.Instantiate(textDisplayPrefab);
		TextDisplay txtDisplay = TextObj.GetComponent<TextDisplay>();
		txtDisplay.Initialize(tNode);
		Vector3 pos = TextObj.transform.position;
		pos.y += 200;
		pos.y -= m_displayedTexts.Count*200;
		m_displayedTexts.Add(txtDisplay);
		TextObj.transform.position = pos;
		Radical.SetParent(TextObj.transform, BehaviorBuilderPage.Instance.gameObject, false);
	}

	public void CompleteTextDisplay(TextNode tNode)
	{
		StopTextDisplay(tNode);
		SkipToNext();
	}

	/// <summary>
	/// Applies the same rules as StopButtonTrigger to the text popups.
	/// </summary>
	void StopTextDisplay(TextNode tNode)
	{
		if ( tNode == m_elseNode ) {
			m_elseTriggered = true;
		}
			
		if ( tNode == null || !m_logicAND || m_elseTriggered ) {
			while( m_displayedTexts.Count > 0 ) {
				TextDisplay txtDisplay = m_displayedTexts[0];
				m_displayedTexts.RemoveAt(0);
				GameObject.Destroy(txtDisplay.gameObject);
			}
		}
		else {
			for (int i = 0; i < m_displayedTexts.Count; ++i) {
				if ( m_displayedTexts[i].textNode == tNode ) {
					if ( m_checkNodeOne == tNode ) {
						m_checkNodeOne = null;
					}
					
					if ( m_checkNodeTwo == tNode ) {
						m_checkNodeTwo = null;
					}

					TextDisplay txtDisplay = m_displayedTexts[i];
					m_displayedTexts.RemoveAt(i);
					GameObject.Destroy(txtDisplay.gameObject);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Drives playback each frame. When running and idle, it starts the node at m_currentIndex; if
	/// that node has a linked else node and no combo warning is showing, it also starts that node
	/// as the else node.
	/// </summary>
	void Update()
	{
		PlayTriggerCheck();

		if (m_behavior_is_running)
		{
			if (!m_somethingIsRunning)
			{
				BehaviorNode obj = BuildAreaObjects[m_currentIndex].GetComponent<BehaviorNode>();
				RunBehaviorNode(obj);

				if ( obj.elseNode != null &&
				     obj.elseNode.linkedNode != null &&
				     !m_comboWarning.warningShowing ) {
					     RunBehaviorNode(obj.elseNode.linkedNode, true);
				}
			}
		}
		else if (m_resetCounters)
		{
			stopAllCounters();
		}
	}

	/// <summary>
	/// Puts a run marker under the current node, marks that something is running and starts the
	/// handler for the node's type. Afterwards the node is recorded in the else slot or in the
	/// first free check slot. A combo node runs its two children first and they fill both slots, so
	/// the combo itself is not recorded; an invalid combo only shows a warning.
	/// </summary>
	void RunBehaviorNode(BehaviorNode behaviorNode, bool isElseNode=false)
	{
		if (behaviorNode != null)
		{
			CreateRunComponentOBj(m_currentIndex);

			m_somethingIsRunning = true;

			switch (behaviorNode.NodeType)
			{
				case BehaviorNodeTypes.BehaviorNodeType.Anim:
					RunBehaviorAnim(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.Servo:
					RunTriggerServo(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.OutputServo:
					RunOutputServo(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.OutputMotor:
					RunOutputMotor(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.MeccabrainTrigger:
					RunMeccabrainTrigger(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger:
					RunVoiceTrigger(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.ButtonTrigger:
					RunButtonTrigger(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.Timer:
					RunTimer(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.Counter:
					RunCounter(behaviorNode);
					break;

				// One node type covers three light targets, chosen by its light type; any other
				// light type starts nothing.
				case BehaviorNodeTypes.BehaviorNodeType.ServoLED:
					CreateLedServo ledServoNode = behaviorNode.GetComponent<CreateLedServo>();
					if ( ledServoNode.lightType == BBLightEditor.LightType.Servos ) {
						RunServoLED(behaviorNode);
					}
					else if ( ledServoNode.lightType == BBLightEditor.LightType.Eyes ) {
						RunEyeLight(behaviorNode);
					}
					else if ( ledServoNode.lightType == BBLightEditor.LightType.Meccabrain ) {
						RunMeccabrain(behaviorNode);
					}
					break;

				case BehaviorNodeTypes.BehaviorNodeType.OutputText:
					RunTextDisplay(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.TimeOfDay:
					RunTimeOfDay(behaviorNode);
					break;

				case BehaviorNodeTypes.BehaviorNodeType.ComboNode:
					ComboNode node = behaviorNode.GetComponent<ComboNode>();
					if ( node.isInvalid ) {
						this.m_comboWarning.ShowWarning(true, node.invalidLocation);
					}
					else {
						// AND logic makes the stop methods and SkipToNext wait for both children.
						this.m_logicAND = (node.logic == ComboNode.LogicOperator.AND);
						RunBehaviorNode(node.firstNode, false);
						RunBehaviorNode(node.secondNode, false);
					}
					break;

				default:
					Debug.LogError("Unhandled BehaviorNode: " + behaviorNode.NodeTypeString() + "(" + behaviorNode.NodeType + ")");
					SkipToNext();
					break;
			}

			if ( isElseNode ) {
				m_elseNode = behaviorNode;
			}
			else if (m_checkNodeOne == null) {
				m_checkNodeOne = behaviorNode;
			}
			else if (m_checkNodeTwo == null) {
				m_checkNodeTwo = behaviorNode;
			}

		}
		else
		{
			// A null node advances immediately.
			SkipToNext();
		}
	}

	/// <summary>
	/// checkIndex 0 clears either slot that holds a node of this type; 1 or 2 clears only that
	/// slot.
	/// </summary>
	void EndCheckByType(int checkIndex, BehaviorNodeTypes.BehaviorNodeType bnt)
	{
		if (checkIndex == 0) {
			if (m_checkNodeOne != null && m_checkNodeOne.NodeType == bnt) {
				m_checkNodeOne = null;
			}
			if (m_checkNodeTwo != null && m_checkNodeTwo.NodeType == bnt) {
				m_checkNodeTwo = null;
			}
		}
		if (checkIndex == 1 && m_checkNodeOne != null && m_checkNodeOne.NodeType == bnt)
		{
			m_checkNodeOne = null;
		}
		if (checkIndex == 2 && m_checkNodeTwo != null && m_checkNodeTwo.NodeType == bnt)
		{
			m_checkNodeTwo = null;
		}
	}

	/// <summary>
	/// True when slot 1 or 2 holds a node of the given type; any other index gives false.
	/// </summary>
	bool CheckIsType(int checkIndex, BehaviorNodeTypes.BehaviorNodeType bnt)
	{
		if (checkIndex == 1 && m_checkNodeOne != null && m_checkNodeOne.NodeType == bnt)
			return true;
		if (checkIndex == 2 && m_checkNodeTwo != null && m_checkNodeTwo.NodeType == bnt)
			return true;

		return false;
	}
	
	bool ElseIsType(BehaviorNodeTypes.BehaviorNodeType bnt)
	{
		if ( m_elseNode == null )
			return false;

		return m_elseNode.NodeType == bnt;
	}
	
	/// <summary>
	/// Plays a node's file according to its type. Anim checks compatibility (stopping with an alert
	/// if it fails), prepares the robot view, loads the animation and any saved sound, then plays
	/// and polls AnimationState. Audio adds the saved sound if present and plays. LIM asks the
	/// robot for the LIM's info, and the callback starts it. Behavior files are not played, and the
	/// node is skipped.
	/// </summary>
	void RunBehaviorAnim(BehaviorNode node)
	{
		fileObjectInformation info = node.GetComponent<fileObjectInformation>();
		switch ( info.MyInfoFile.WhatTypeOfFileAreYou )
		{
		case fileObjectInformation.TypeOfFile.Anim:
		{
			m_bb.timeLine.ClearAnimation();
                AnimationData data = FileHelper.instance.ReadAnimation(info.MyInfoFile.filePath);
                if (data != null)
                {
                    bool isCompatible = AnimationData.isCompatible(m_bb.timeLine.SC.BLE, data);

                    if (!isCompatible)
                    {
                        m_bb.alertDialog.ShowMessage(LocalizationManager.GetTermTranslation("ALERT_INCOMPATIBLEROBOT"), PageManagerSingleton.Instance.RootCanvas,
                                                   false, (bool x) =>
                                                   {
                                                   }, null, true);
                        stopThePlayback();
                        Stop();
                        break;
                    }
                    buildBehavior.ANIM_PLAY = true;
                    // robotType is treated as 1-based, so robotType 1 selects m_robotFeet[0].
                    m_robotIndex = m_bb.timeLine.SC.BLE.robotType - 1;
                    if (m_bb.timeLine.SC.BLE.IsDrone())
                    {
                        AnimationBuilderPage.instance.ActivateMode(ModeSelector.MODE.SLIDERS);
                    }
					else {
						
						if ( buildBehavior.isOffline ) {
							// Offline, the feet model is hidden and the robot camera is raised to
							// depth 6; stopAnimation reverses both changes.
							m_robotFeet[m_robotIndex].SetActive(false);
							Camera robotCam = GetRobotCamera();
							lastCameraDepth = robotCam.depth;
							robotCam.depth = 6;
						}
					}

                    m_bb.timeLine.SetAnimationData(info.MyInfoFile.FileName, data);
                    if (FileHelper.instance.SoundFileExists(info.MyInfoFile.FileName))
                    {
                        float[] data2 = FileHelper.instance.ReadSavedSound(info.MyInfoFile.FileName);
                        // Copies the saved samples into the shared TimelineManager.samples buffer,
                        // starting at position 0.
                        Array.Copy(data2, 0, TimelineManager.samples, 0, data2.Length);

                        m_bb.timeLine.Audio = true;
                    }

                    m_bb.timeLine.PlayPause(true);
                    m_bb.timeLine.playPause.Play();


                    InvokeRepeating("AnimationState", 0f, m_crInterval);
                }
                else
                {
                    Debug.Log("No animation file exists: " + info.MyInfoFile.filePath);
                    // The callback receives true for OK, which continues with the next node, and
                    // false, which stops playback. The formatter fills the localized button names
                    // and the animation title into the message.
                    m_bb.alertDialog.ShowMessage("Error! Saved Animation '{ANIM_NAME}' no longer exists! {OK} to keep playing or {CANCEL} to stop.",
                                               (bool x) =>
                                               {
                                                   if (x)
                                                   {
                                                       SkipToNext();
                                                   }
                                                   else
                                                   {
                                                       stopThePlayback();
                                                       Stop();
                                                   }
                                               }, s =>
                                               {
                                                   s = s.Replace("{OK}", LocalizationManager.GetTermTranslation("OK"));
                                                   s = s.Replace("{CANCEL}", LocalizationManager.GetTermTranslation("CANCEL"));
                                                   return s.Replace("{ANIM_NAME}", info.MyInfoFile.title.text);
                                               }, false);

                    break;
                }

                break;
		}
		case fileObjectInformation.TypeOfFile.Audio:
		{
			m_bb.timeLine.ClearAnimation();
			
                if (FileHelper.instance.SoundFileExists(info.MyInfoFile.FileName))
                {
                    float[] data = FileHelper.instance.ReadSavedSound(info.MyInfoFile.FileName);
                    m_bb.timeLine.AudioAddToTimeline(data);
                }

                m_bb.timeLine.PlayPause(true);
                m_bb.timeLine.playPause.Play();

                InvokeRepeating("AnimationState", 0f, m_crInterval);

                break;
		}
		case fileObjectInformation.TypeOfFile.LIM:
		{
			// filePath is parsed as a decimal integer and narrowed to a byte.
			byte lim = (byte)Convert.ToInt32(info.MyInfoFile.filePath);
			// No robot answers in the editor, so the callback runs at once with a 5 s duration.
			if ( !Application.isEditor ) {
				m_bb.timeLine.SC.BLE.getLIMInfoCallback = new Action<byte, float, string>(GetLIMInfoCallback);
				m_bb.timeLine.SC.BLE.getLIMInfo(lim);
			}
			else {
				GetLIMInfoCallback(lim, 5.0f, "TestLIM");
			}
			break;
		}
		case fileObjectInformation.TypeOfFile.Behavior:
		{
			Debug.LogError("Implement nested behiavior playback");
			SkipToNext();
			break;
		}
		}
	}

	/// <summary>
	/// Starts servo polling after a 1 s delay; a second servo node in a combo reuses the same poll.
	/// </summary>
	void RunTriggerServo(BehaviorNode node)
	{
        print("run servo trigger");
        if (!IsInvoking("CheckServoTrigger"))
        {
            print("check servo trigger");
            InvokeRepeating("CheckServoTrigger", 1f, m_crInterval);
        }
	}

	void RunOutputServo(BehaviorNode node)
	{
		// Set before the turn-on call, so the first OutputServoState tick counts down instead of
		// being ignored.
		m_servoOn = true;
		OutputServo servo = node.GetComponent<OutputServo>();
        
		OutputServoTurnOn(servo.angle, m_bb.timeLine.currentFrame, servo.servoAddress.module, servo.servoAddress.slot);
        if (!IsInvoking("OutputServoState"))
        {
            InvokeRepeating("OutputServoState", 0f, m_crInterval);
        }
    }

	/// <summary>
	/// Sends every motor command at once and schedules the end check after the longest duration.
	/// For example, motors of 1.5 s and 3 s end the node about 3 s later, and with no motors it
	/// ends on the first tick.
	/// </summary>
	void RunOutputMotor(BehaviorNode node)
	{
		m_motorsOn = true;
		OutputMotor motorNode = node.GetComponent<OutputMotor>();
        float max = 0.0f;
		foreach (OutputMotor.Motor motor in motorNode.Motors)
		{
			OutputMotorExecute(motor.Direction, m_bb.timeLine.currentFrame, motor.ComponentAddress.module, motor.ComponentAddress.slot, motor.Speed);
            if (motor.durationInSeconds > max)
            {
                max = motor.durationInSeconds;
            }
		}

		if (!IsInvoking("OutputMotorsState"))
		{
			InvokeRepeating("OutputMotorsState", max, m_crInterval);
		}
	}

	/// <summary>
	/// A trigger with no accepted buttons advances at once. Otherwise it turns on lights mode,
	/// starts flashing immediately and listens for button presses.
	/// </summary>
	void RunMeccabrainTrigger(BehaviorNode node)
	{
		TriggerMeccaBrain triggerMeccaBrainNode = node.GetComponent<TriggerMeccaBrain>();
		if (triggerMeccaBrainNode.BlueBtn || triggerMeccaBrainNode.GreenBtn || triggerMeccaBrainNode.RedBtn || triggerMeccaBrainNode.YellowBtn)
		{

			if (!IsInvoking("CheckMeccaBrainTrigger"))
			{
				m_bb.humanoidMode.LightsModeToggle(true);
				meccaBrainFlashTime = Time.time;

				m_bb.timeLine.SC.BLE.OnMeccaBrainButtonsChanged = new Action<bool, bool, bool, bool>(CheckMeccaBrainButtonDown);

				InvokeRepeating("CheckMeccaBrainTrigger", 0f, 0.05f);
			}
		}
		else
		{
			SkipToNext();
		}
	}

	/// <summary>
	/// Each voice node adds its word to the detector's list. The handler is subscribed and
	/// recognition started only while no CheckVoiceTrigger poll is running, so this happens once
	/// per waiting period.
	/// </summary>
	void RunVoiceTrigger(BehaviorNode node)
	{
		TriggerVoice triggerVoiceNode = node.GetComponent<TriggerVoice>();
		if (triggerVoiceNode.details != null)
		{
			print("start trigger checking : " + triggerVoiceNode.details.Label);

			WordDetection wordDetect = GameObject.Find("WordDetection").GetComponent<WordDetection>();
			wordDetect.Words.Add(triggerVoiceNode.details);

			if (!IsInvoking("CheckVoiceTrigger"))
			{
				wordDetect.WordDetectedEvent += WordDetectedHandler;
				SpectrumMicrophone specMic = GameObject.Find("SpectrumMicrophone").GetComponent<SpectrumMicrophone>();
				specMic.StartPassiveRecognition();
				InvokeRepeating("CheckVoiceTrigger", 0f, 0.05f);
			}
		}
		else
		{
			SkipToNext();
		}
	}

	/// <summary>
	/// Shows the chosen LED colors; MeccabrainState ends the node 2 s later.
	/// </summary>
	void RunMeccabrain(BehaviorNode node)
	{
		m_bb.humanoidMode.LightsModeToggle(true);
		m_meccabrainOn = true;
		CreateLedServo ledServo = node.GetComponent<CreateLedServo>();

		ShowMeccaBrainLeds(ledServo.BlueBtn, ledServo.RedBtn, ledServo.GreenBtn, ledServo.YellowBtn);

		if (!IsInvoking("MeccabrainState"))
		{
			InvokeRepeating("MeccabrainState", 2f, m_crInterval);
		}
	}

	void RunButtonTrigger(BehaviorNode node)
	{
		TriggerButton buttonTrigger = node.GetComponent<TriggerButton>();
		if ( buttonTrigger != null ) {
			StartButtonTrigger(buttonTrigger);
		}
		else {
			SkipToNext();
		}
	}

	void RunTextDisplay(BehaviorNode node)
	{
		TextNode textNode = node.GetComponent<TextNode>();
		if ( textNode != null ) {
			StartTextDisplay(textNode);
		}
		else {
			SkipToNext();
		}
	}

	void RunTimeOfDay(BehaviorNode node)
	{		
		if (!IsInvoking("TimeOfDayState")) {
			InvokeRepeating("TimeOfDayState", 0f, m_crInterval);
		}
	}
	
	/// <summary>
	/// Resets the timer, then counts down if it has seconds; a zero-second timer advances at once.
	/// </summary>
	void RunTimer(BehaviorNode node)
	{
		GameObject objNode = node.gameObject;
		CreateTimerEditor timer = objNode.GetComponent<CreateTimerEditor>();
		timer.TimerReset();
		if (timer.TimerSeconds > 0)
		{
			timer.IsCounting = true;
			if (!IsInvoking("UpdateTimer"))
			{
				InvokeRepeating("UpdateTimer", 1f, 1f);
			}
		}
		else
		{
			SkipToNext();
		}
	}

	/// <summary>
	/// A counter that is not counting is reset and registered for the reset after playback. All
	/// counters share the once-per-second CounterState poll.
	/// </summary>
	void RunCounter(BehaviorNode node)
	{
		GameObject objNode = node.gameObject;
		CreateCounter counter = objNode.GetComponentInChildren<CreateCounter>();
		if (!counter.IsCounting)
		{
			m_counters.Add(counter);
			counter.CounterReset();
			m_resetCounters = true;
		}

		counter.isCounting = true;
		if (!IsInvoking("CounterState"))
		{
			InvokeRepeating("CounterState", 1f, 1f);
		}
	}

	/// <summary>
	/// The duration is the fade value rounded up and masked to the range 0 to 7: 2.3 gives 3, and 9
	/// gives 1. It is passed to setColor and also delays the end check.
	/// </summary>
	void RunEyeLight(BehaviorNode node)
	{
		m_eyeLightOn = true;
		m_bb.humanoidMode.LightsModeToggle(true);
		CreateLedServo ledServo = node.GetComponent<CreateLedServo>();
		

		int duration = Mathf.CeilToInt(ledServo.fadeValue) & 7;

		m_bb.timeLine.SC.setColor(1, ledServo.wheelImageColor, duration);

		if (!IsInvoking("eyeLightState"))
		{
			InvokeRepeating("eyeLightState", duration, m_crInterval);
		}
	}

	/// <summary>
	/// Each servoColors key is parsed as a component address and gets its color; LedServoState ends
	/// the node 2 s later.
	/// </summary>
	void RunServoLED(BehaviorNode node)
	{
		m_ledServoOn = true;
		m_bb.humanoidMode.LightsModeToggle(true);
		CreateLedServo ledServo = node.GetComponent<CreateLedServo>();

		foreach (KeyValuePair<string, Color> item in ledServo.servoColors)
		{
			ComponentAddress address = CreateLedServo.ComponentAddressFromString(item.Key);
			turnOnLedServo(item.Value, m_bb.timeLine.currentFrame, address.module, address.slot);
		}

		if (!IsInvoking("LedServoState"))
		{
			InvokeRepeating("LedServoState", 2f, m_crInterval);
		}
	}

	/// <summary>
	/// Adds the start object to the grid and to BuildAreaObjects with a black outgoing arrow at
	/// connection index 2; after CreateNewBehavior clears the list, it sits at index 0.
	/// </summary>
	public void createStartObject()
	{
		m_startGameObject = GameObject.Instantiate(m_bb.startObject) as GameObject;
		Image objImage = m_startGameObject.GetComponent<Image>();
		objImage.preserveAspect = true;
		RectTransform objRect = objImage.GetComponent<RectTransform>();
		buildArea.AddObject (objRect, true, false);
		BuildAreaObjects.Add(objRect);
		AddArrowToNode(m_startGameObject.GetComponent<checkConection>(), Color.black, 2);
	}

	void AddLayout(GameObject myObjectFather)
	{
		myObjectFather.AddComponent<GridLayoutGroup>();
		GridLayoutGroup layoutGroup = myObjectFather.GetComponent<GridLayoutGroup>();
		layoutGroup.cellSize = new Vector2(20, 20);
		layoutGroup.padding = new RectOffset(0, 0, 160, 0);
		layoutGroup.childAlignment = TextAnchor.MiddleCenter;
	}

	/// <summary>
	/// Returns the root's parentPoint child, creating it under the root on first use with a grid
	/// layout of 20x20 cells and 160 units of top padding.
	/// </summary>
	RectTransform createObjectToParent(GameObject root)
	{
		checkConection rootData = root.GetComponent<checkConection>();
		if (rootData.parentPoint == null)
		{
			GameObject parentPoint = new GameObject("parentPoint");
			rootData.parentPoint = parentPoint;
			parentPoint.AddComponent<RectTransform>();
			RectTransform parentRect = parentPoint.GetComponent<RectTransform>();
			RectTransform rootRect = root.GetComponent<RectTransform>();
			parentRect.SetParent(rootRect.transform, false);
			AddLayout(parentPoint);
		}
		return rootData.parentPoint.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Both methods advance m_currentNode along the normal or the else link and return it; null
	/// means the chain has ended, and SkipToNext stops.
	/// </summary>
	BehaviorNode GetNextNode()
	{
		if ( m_currentNode == null ) return null;

		m_currentNode = m_currentNode.GetComponent<checkConection>().objectConnected;
		return m_currentNode;
	}

	BehaviorNode GetNextElseNode()
	{
		if ( m_currentNode == null ) return null;
		
		m_currentNode = m_currentNode.GetComponent<checkConection>().elseConnected;
		return m_currentNode;
	}

	/// <summary>
	/// Resets the timeline, empties the grid and the node list, and adds a fresh start object.
	/// </summary>
	public void CreateNewBehavior() {
		TimeLineReset();
		BuildAreaObjects.Clear();
		buildArea.DestroyChildren();
		createStartObject();
	}

	/// <summary>
	/// Creates an arrow under the build area, starting at the given connection point. An orange
	/// arrow at index 1 is the else arrow, and both the arrow and its point are flagged as else.
	/// </summary>
	void AddArrowToNode(checkConection cConnect, Color lineColor, int index=2)
	{
		GameObject newConnect = Instantiate(m_bb.arrowLinePrefab) as GameObject;
        newConnect.transform.SetParent(buildArea.transform, false);
		ArrowHelper arh = newConnect.GetComponent<ArrowHelper>();

		if (lineColor == m_bb.colorOrange && index == 1)
		{
			cConnect.conPoints[index].isElse = true;
			arh.isElse = true;
		}
		arh.SetStartNode(cConnect, index, lineColor);
        BuildAreaArrows.Add(arh);
    }

	void BuildArrowConnection(ConnectionPoint originPoint, checkConection lastConnect, BehaviorNode newNode, int startIndex=2, int connectIndex=0)
	{
        lastConnect.AddConnectionNode(originPoint, newNode, connectIndex, startIndex);
	}

	/// <summary>
	/// Connects an arrow to a node after first removing the arrow's old target. For else arrows
	/// from nodes other than time-of-day and counter nodes, one grid cell to the right is pushed
	/// aside, the path starts at the node's ElseNode, and an extra segment is drawn from the node's
	/// point 1 to the else node's point 3. If no path is found, nothing is connected. Orphan marks
	/// are then updated from the new target downward.
	/// </summary>
	public void SetNewConnection(ArrowHelper ah, BehaviorNode bn)
	{
		ConnectionPoint originPoint = ah.defaultPoint;
		ah.RemoveConnectedNode();

		int connectArrowIndex = 0;
		int connectPointIndex = 0;
		bool addedSpace = false;
		checkConection workingConnection = ah.startNode;
		if ( ah.isElse  &&
		     workingConnection.gameObject.GetComponent<CreateTimeOfDayEditor>() == null &&
		     workingConnection.gameObject.GetComponent<CreateCounter>() == null ) {
			Vector2 pushAsideGrid = buildArea.GetGridFromPosition(workingConnection.transform.localPosition);
			// Add X instead of Y, because the path only goes to the right
			pushAsideGrid.x += 1;
			buildArea.PushAsideSpace(pushAsideGrid);
			addedSpace = true;
			workingConnection = ah.startNode.GetComponent<BehaviorNode>().elseNode.connection;
		}

		List<Vector3> path = buildArea.GetArrowPath(workingConnection, bn.GetComponent<checkConection>(), ref connectArrowIndex, ref connectPointIndex);
		if (path != null)
		{
			if ( ah.isElse && 
			     workingConnection.gameObject.GetComponent<CreateTimeOfDayEditor>() == null &&
			     workingConnection.gameObject.GetComponent<CreateCounter>() == null ) {
				ElseNode elseNode = ah.startNode.GetComponent<BehaviorNode>().elseNode;
				elseNode.Activate();

				List<Vector3> newExtraArrowPath = new List<Vector3>();
				newExtraArrowPath.Add(ah.startNode.conPoints[1].position);
				newExtraArrowPath.Add(elseNode.conPoints[3].position);
				ah.SetExtraPath(newExtraArrowPath);
			}
			workingConnection.AddConnectionNode(originPoint, bn, connectArrowIndex, connectPointIndex, path);

			DetermineNodeOrphan(bn);
		}
		// Pushing space aside moves nodes, so every arrow is redrawn.
		if ( addedSpace ) {
			RefreshArrows();
		}
	}
	
	/// <summary>
	/// Drops destroyed arrows while walking the list; i is decremented so the element that shifts
	/// into the removed slot is not skipped.
	/// </summary>
	public void RefreshArrows()
	{
		for (int i = 0; i < BuildAreaArrows.Count; i++)
		{
            if (BuildAreaArrows[i] == null)
            {
                BuildAreaArrows.RemoveAt(i);
                i--;
            }
            else
            {
                BuildAreaArrows[i].RefreshLine();
            }
		}
	}

	void DroneModeLEDsReset()
	{
		m_bb.timeLine.SC.resetLEDs();
		ShowMeccaBrainLeds(false, false, false, false);
	}

	void DroneModeServosReset()
	{
		m_bb.timeLine.SC.ServosReset();
	}

	/// <summary>
	/// Drone robots are switched to slider mode, and their LEDs and servos are reset before the
	/// timeline resets. setColor is then called with 1 and blue, with duration 0.
	/// </summary>
	void TimeLineReset()
	{
		if (m_bb.timeLine.SC.BLE.IsDrone())
		{
            AnimationBuilderPage.instance.ActivateMode(ModeSelector.MODE.SLIDERS);
            DroneModeLEDsReset();
			DroneModeServosReset();
		}

		m_bb.timeLine.Reset();
		m_bb.timeLine.SC.setColor(1, new Color(0,0,1), 0);
	}

	/// <summary>
	/// The run marker shows which node is active; DestroyRunComponentObj later removes children
	/// tagged RunComponent from the same node.
	/// </summary>
	void CreateRunComponentOBj(int index)
	{
		GameObject newObject = Instantiate(CurrentComponent) as GameObject;

		newObject.transform.SetParent(BuildAreaObjects[index].transform, false);
	}

	void DestroyRunComponentObj(int index)
	{
        for (int i = 0; i < BuildAreaObjects[index].transform.childCount; i++)
        {
            if (BuildAreaObjects[index].transform.GetChild(i).tag == "RunComponent")
            {
                Destroy(BuildAreaObjects[index].transform.GetChild(i).gameObject);
            }
        }
    }
		
	/// <summary>
	/// Adds a loaded node to BuildAreaObjects at its saved grid cell and gives it arrows. Brain
	/// triggers get four colored arrows at indexes 4 to 7, each enabled only if its button is
	/// accepted. Other nodes get a black main arrow at index 2 and an orange else arrow at index 1,
	/// and every node except time-of-day and counter nodes also gets an ElseNode.
	/// </summary>
	public void AddNodeFromJSON(GameObject aBehaviorNode)
	{
		BehaviorNode node = aBehaviorNode.GetComponent<BehaviorNode>();
		RectTransform nodeRect = aBehaviorNode.GetComponent<RectTransform>();
		BuildAreaObjects.Add(aBehaviorNode.GetComponent<RectTransform>());
        buildArea.AddObjectByGridPos(nodeRect, node.gridX, node.gridY);
		checkConection checkNode = aBehaviorNode.GetComponent<checkConection>();
		if ( node.GetComponent<TriggerMeccaBrain>() != null ) {
			TriggerMeccaBrain brainTrigger = node.GetComponent<TriggerMeccaBrain>();
			AddArrowToNode(checkNode, Color.green, 4);
			AddArrowToNode(checkNode, Color.blue, 5);
			AddArrowToNode(checkNode, Color.yellow, 6);
			AddArrowToNode(checkNode, Color.red, 7);
			checkNode.EnableArrow(4, brainTrigger.GreenBtn);
			checkNode.EnableArrow(5, brainTrigger.BlueBtn);
			checkNode.EnableArrow(6, brainTrigger.YellowBtn);
			checkNode.EnableArrow(7, brainTrigger.RedBtn);
		}
		else {
			AddArrowToNode(checkNode, Color.black);
			AddArrowToNode(checkNode, m_bb.colorOrange, 1);
			if (node.NodeType != BehaviorNodeTypes.BehaviorNodeType.TimeOfDay && 
			    node.NodeType != BehaviorNodeTypes.BehaviorNodeType.Counter) {
				node.elseNode = ElseNode.Factory();
			}
		}
	}

	/// <summary>
	/// Maps a saved type name to its node factory; unknown names give null.
	/// </summary>
	private GameObject CreateBehaviorNode(string type)
	{
		GameObject gameObj = null;
		switch (type)
		{
		case "Counter":
			gameObj = CreateCounter.Factory();
			break;
		case "Timer":
			gameObj = CreateTimerEditor.Factory();
			break;
		case "MeccabrainTrigger":
			gameObj = TriggerMeccaBrain.Factory();
			break;
		case "VoiceTrigger":
			gameObj = TriggerVoice.Factory();
			break;
		case "ButtonTrigger":
			gameObj = TriggerButton.Factory();
			break;
		case "Servo":
			gameObj = TriggerServo.Factory();
			break;
		case "LedServo":
			gameObj = CreateLedServo.Factory();
			break;
		case "Anim":
			gameObj = BehaviorNodeAnim.Factory(fileObjectInformation.TypeOfFile.Anim, true);
			break;
		case "FileAudio":
			gameObj = BehaviorNodeAnim.Factory(fileObjectInformation.TypeOfFile.Audio, true);
			break;
		case "OutputMotor":
			gameObj = OutputMotor.Factory();
			break;
		case "OutputServo":
			gameObj = OutputServo.Factory();
			break;
		case "OutputText":
			gameObj = TextNode.Factory();
			break;
		case "TimeOfDay":
			gameObj = CreateTimeOfDayEditor.Factory();
			break;
		}
		return gameObj;
	}

	/// <summary>
	/// Marks a node as orphan unless some arrow ends at it whose start is a non-orphan node, has no
	/// BehaviorNode, or is gone. The result is copied to the node's else-linked node and then
	/// recomputed for the nodes downstream. For example, a node whose only incoming arrow starts at
	/// an orphan node becomes an orphan too, while an arrow from a non-orphan node clears the mark.
	/// </summary>
	public void DetermineNodeOrphan(BehaviorNode bn) {
		if ( m_orphanChecks.Contains(bn) ) {
			return;
		}

		m_orphanChecks.Add(bn);
		bool isOrphan = true;
		for ( int i = 0; i < BuildAreaArrows.Count; ++i ) {
			if ( BuildAreaArrows[i] == null )
				continue;

			ArrowHelper arrow = BuildAreaArrows[i];
			BehaviorNode BN = null;
			// It is possible that this arrow is from a connection that has been removed
			if ( arrow.startNode != null ) {
				BN = arrow.startNode.GetComponent<BehaviorNode>();
			}
			if ( arrow.connectedNode == bn ) {
				if ( BN == null || !BN.isOrphan ) {
					isOrphan = false;
					break;
				}
			}
		}
		bn.SetOrphan(isOrphan);
		if ( bn.elseNode != null && bn.elseNode.linkedNode != null ) {
			bn.elseNode.linkedNode.SetOrphan(isOrphan);
		}

		checkConection conn = bn.GetComponent<checkConection>();
		if ( conn.objectConnected != null ) {
			DetermineNodeOrphan(conn.objectConnected);
		}
		if ( conn.elseConnected != null ) {
			DetermineNodeOrphan(conn.elseConnected);
		}
		m_orphanChecks.Remove(bn);
	}

	/// <summary>
	/// Reads the named .bbfile, replaces the current behavior with its contents and returns true.
	/// </summary>
	public bool Deserialize(string aFileName)
	{
		bool result = true;
		// read a file with that name
		string FileText = FileHelper.instance.FileTextRead (aFileName, ".bbfile");
		CreateNewBehavior();
		JsonStringImport(FileText);
		return result;
	}

	public void JsonStringImport(string aJsonString)
	{
		JsonData database = JsonMapper.ToObject(aJsonString);
		JsonImport(database);
	}

	/// <summary>
	/// Rebuilds a behavior from parsed JSON in two passes: first it creates every node, so that all
	/// indexes exist, then it makes the connections by index. A wrong Type stops the import, and
	/// nodes that fail to build are logged and skipped. Finally the orphan mark of every node is
	/// recomputed.
	/// </summary>
	public void JsonImport(JsonData aJsonData)
	{
        if (aJsonData != null)
        {
            if (kPelrolixFileTypeBehavior != (string)aJsonData[kPelrolixFileType])
                return;

            string version = (string)aJsonData[kPelrolixVersion];
            Debug.Log("BehaviorFile being Imported: " + version);

            JsonData nodeList = aJsonData[kPelrolixBehaviorNodeList];

            for (int i = 0; i < nodeList.Count; ++i)
            {
                JsonData actionNode = nodeList[i];

                GameObject newBehaviorNode = BehaviorNodeBuilder.FactoryFromJson(actionNode);

                if (newBehaviorNode != null)
                {
                    AddNodeFromJSON(newBehaviorNode);
                }
                else
                {
                    Debug.LogError("Failed to create behavior node " + i);
                    continue;
                }
            }

            // A value of -1 means the start object has no connection.
            int startConnectIndex = (int)aJsonData[kStartConnection];

            if (startConnectIndex > -1)
            {
                ArrowHelper startArrow = m_startGameObject.GetComponent<checkConection>().mainArrow;
                BehaviorNode nodeTalkTo = buildArea.GetNodeByIndex(startConnectIndex);

                SetNewConnection(startArrow, nodeTalkTo);
            }

            for (int i = 0; i < nodeList.Count; ++i)
            {
                JsonData actionNode = nodeList[i];

                int NormalConnected = (int)actionNode["NodeNormalC"];
                int ElseConnected = (int)actionNode["NodeElseC"];

                // List entry i is looked up at build-area index i + 1.
                BehaviorNode newNode = buildArea.GetNodeByIndex(i + 1);
                if (newNode != null)
                {
                    checkConection newConnect = newNode.GetComponent<checkConection>();
                    TriggerMeccaBrain meccaConn = newNode.GetComponent<TriggerMeccaBrain>();

                    // Brain triggers store four color links instead of normal and else links;
                    // green, blue, red and yellow attach at connection points 4, 5, 7 and 6, and
                    // -1 marks an unused color.
                    if (meccaConn != null)
                    {
                        int GreenConn = (int)actionNode["Greend"];
                        int BlueConn = (int)actionNode["BlueC"];
                        int RedConn = (int)actionNode["Red"];
                        int YellowConn = (int)actionNode["Yellow"];

                        if (GreenConn > -1)
                        {
                            BehaviorNode checkConnect = buildArea.GetNodeByIndex(GreenConn);
                            SetNewConnection(newConnect.conPoints[4].outArrow, checkConnect);
                        }

                        if (BlueConn > -1)
                        {
                            BehaviorNode checkConnect = buildArea.GetNodeByIndex(BlueConn);
                            SetNewConnection(newConnect.conPoints[5].outArrow, checkConnect);
                        }

                        if (RedConn > -1)
                        {
                            BehaviorNode checkConnect = buildArea.GetNodeByIndex(RedConn);
                            SetNewConnection(newConnect.conPoints[7].outArrow, checkConnect);
                        }

                        if (YellowConn > -1)
                        {
                            BehaviorNode checkConnect = buildArea.GetNodeByIndex(YellowConn);
                            SetNewConnection(newConnect.conPoints[6].outArrow, checkConnect);
                        }
                    }
                    else
                    {
                        if (NormalConnected > -1)
                        {
                            BehaviorNode checkConnect = buildArea.GetNodeByIndex(NormalConnected);
                            SetNewConnection(newConnect.mainArrow, checkConnect);
                        }

                        if (ElseConnected > -1)
                        {
                            BehaviorNode checkConnect = buildArea.GetNodeByIndex(ElseConnected);
                            SetNewConnection(newConnect.elseArrow, checkConnect);
                        }
						else if ( newNode.waitingForElse ) {
							newNode.elseNode.Activate();
							
							List<Vector3> newExtraArrowPath = new List<Vector3>();
							newExtraArrowPath.Add(newConnect.elseArrow.startNode.conPoints[1].position);
							newExtraArrowPath.Add(newNode.elseNode.GetComponent<checkConection>().conPoints[3].position);
							newConnect.elseArrow.SetExtraPath(newExtraArrowPath);
							newConnect.elseArrow.elseActive = true;
						}

						newNode.waitingForElse = false;
                    }
                }
            }

            List<BehaviorNode> allNodes = buildArea.AllNodes();
            foreach (BehaviorNode allNode in allNodes)
            {
                DetermineNodeOrphan(allNode);
            }
        }
	}

	/// <summary>
	/// Picks the camera from the scene object of the current robot model; any other model uses the
	/// serialized m_robotCamera.
	/// </summary>
	public Camera GetRobotCamera() {
		PelrolixConfig.MODEL model = PageManagerSingleton.Instance.currentPelrolix.model;
		switch ( model ) {
		case PelrolixConfig.MODEL.SHORT:
			return BehaviorBuilderPage.Instance.shortPelrolix.GetComponent<MeccCameraReference>().meccCamera;
		case PelrolixConfig.MODEL.SHORTG16:
			return BehaviorBuilderPage.Instance.shortPelrolixG16.GetComponent<MeccCameraReference>().meccCamera;
		case PelrolixConfig.MODEL.TALL:
			return BehaviorBuilderPage.Instance.tallPelrolix.GetComponent<MeccCameraReference>().meccCamera;
		case PelrolixConfig.MODEL.TALLG16:
			return BehaviorBuilderPage.Instance.tallPelrolixG16.GetComponent<MeccCameraReference>().meccCamera;
		default:
			return this.m_robotCamera;
		}
	}
}
