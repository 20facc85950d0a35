/*
 * Builds a graph of behavior nodes on a grid and plays it back as a step-by-step state machine
 * that drives the robot and on-screen prompts. During editing, nodes are created from drops or
 * JSON, placed through buildArea, and kept in the static BuildAreaObjects list with the start
 * object at index 0. Arrows in BuildAreaArrows link them, and SetNewConnection routes each arrow
 * and re-runs the orphan and play-button checks. During playback, Update starts the node at
 * m_currentIndex once through RunBehaviorNode, which schedules a per-type poll with
 * InvokeRepeating. Each poll ends by clearing its check slot and calling SkipToNext, which follows
 * the normal or else connection or calls stopThePlayback. JsonExport and JsonImport save and
 * restore the graph by grid indices.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Pelrolix.AssetAccess;


public class buildBehavior : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
    /// <summary>
    /// Keys for the saved file. JsonImport only accepts data whose Type entry equals the Behavior
    /// value, so both constants must stay in step with saved files.
    /// </summary>
    public const string kPelrolixFileType = "Type";
    public const string kPelrolixFileTypeBehavior = "Behavior";
    public const string kPelrolixVersion = "Version";
    public const string kPelrolixBehaviorNodeList = "NodeList";

    /// <summary>
    /// Key for the grid index of the node the start object points at, or -1 when the start object
    /// has no connection.
    /// </summary>
    public const string kStartConnection = "BehaviorStartConnection";

    /// <summary>
    /// Inspector grouping of light buttons for the four-servo layout; it has the same brain and eye
    /// entries as lights_tall.
    /// </summary>
    [System.Serializable]
    public class lights_short
    {
        [Header("Meccabrain")]
        public PcbLEDButton3D mcb_b_light;
        public PcbLEDButton3D mcb_r_light;
        public PcbLEDButton3D mcb_g_light;
        public PcbLEDButton3D mcb_y_light;
        
        [Header("Eyes")]
        public EyesButton3D eye_light;

        [Header("Servos")]
        public LightButton3D servo_light_0;
        public LightButton3D servo_light_1;
        public LightButton3D servo_light_2;
        public LightButton3D servo_light_3;
    }
    
    /// <summary>
    /// Inspector grouping of light buttons for the eight-servo layout.
    /// </summary>
    [System.Serializable]
    public class lights_tall
    {
        [Header("Meccabrain")]
        public PcbLEDButton3D mcb_b_light;
        public PcbLEDButton3D mcb_r_light;
        public PcbLEDButton3D mcb_g_light;
        public PcbLEDButton3D mcb_y_light;
        
        [Header("Eyes")]
        public EyesButton3D eye_light;

        [Header("Servos")]
        public LightButton3D servo_light_0;
        public LightButton3D servo_light_1;
        public LightButton3D servo_light_2;
        public LightButton3D servo_light_3;
        public LightButton3D servo_light_4;
        public LightButton3D servo_light_5;
        public LightButton3D servo_light_6;
        public LightButton3D servo_light_7;
    }

    /// <summary>
    /// Prefab that createStartObject instantiates. The objectConnected of its checkConection is the
    /// first node that OnPlay plays.
    /// </summary>
    [Header("This sprite start the behavior")]
    public GameObject startObject;
    public GameObject arrowLinePrefab;
    public Color colorOrange;
    public GameObject animBuilder;
    /// <summary>
    /// Indexed by m_robotIndex (robotType - 1). RunBehaviorAnim hides one entry while an offline
    /// animation plays, and stopAnimation shows it again.
    /// </summary>
    [SerializeField] GameObject [] m_robotFeet;
    [SerializeField] Camera    m_robotCamera;

    /// <summary>
    /// Grid that owns node placement, arrow paths and else-column spacing. Every insert, move and
    /// delete here goes through it.
    /// </summary>
    public BuilderGridLayout buildArea;

    /// <summary>
    /// Static, so every part of the program sees the same list. After CreateNewBehavior, index 0 is
    /// the start object. Playback addresses the running node by its index here, and JsonExport
    /// skips index 0.
    /// </summary>
    public static List<RectTransform> BuildAreaObjects = new List<RectTransform>();
    /// <summary>
    /// Every arrow made by AddArrowToNode is added here. Entries whose objects were destroyed
    /// compare equal to null and are dropped by RefreshArrows.
    /// </summary>
    public static List<ArrowHelper> BuildAreaArrows = new List<ArrowHelper>();

    /// <summary>
    /// -1 means no robot feet were hidden. stopAnimation only restores feet and camera when this is
    /// above -1.
    /// </summary>
    private int m_robotIndex = -1;

    /// <summary>
    /// True from the moment OnPlay starts a run until stopThePlayback. Each state poll checks it
    /// first and tears playback down when it is false.
    /// </summary>
    private static bool m_behavior_is_running = false;
    public static bool BehaviorIsRunning { get {
        return m_behavior_is_running; }}

    private static bool m_BBIsActive = false;
    public static bool ACTIVE { get {
        return m_BBIsActive; }}

    /// <summary>
    /// Set true when an animation file starts playing and false in stopAnimation. Outside code may
    /// also set it.
    /// </summary>
    private static bool m_BBAnimPlay = false;
    public static bool ANIM_PLAY { get {
        return m_BBAnimPlay; } set {
            m_BBAnimPlay = value;                             }}

    public static float DM_TIME = 2.5f;
    /// <summary>
    /// Set true while an OutputServo ramp is on the timeline and cleared in OutputServoStop.
    /// </summary>
    public static bool preventAnim = false;

    private GameObject m_startGameObject;
    /// <summary>
    /// Gate in Update so the node at m_currentIndex is started only once. SkipToNext clears it, so
    /// the next frame starts the following node.
    /// </summary>
    private static bool m_somethingIsRunning = false;
    public static bool tempLockDown = false;

    /// <summary>
    /// Each flag is set by its Run method. The matching state poll advances only while the flag is
    /// on, and the stop method clears it.
    /// </summary>
    private bool m_meccabrainOn;
    private bool m_eyeLightOn;
    private bool m_ledServoOn;
    private bool m_servoOn;
    private bool m_motorsOn;
    private int m_servoCounter;
    /// <summary>
    /// Seconds since the last drag ended. The draggingSomething setter sets it to 0, and Update
    /// then counts up to maxTime (0.25 s) and stops there.
    /// </summary>
    private float timeSinceLastDrag = 0.16f;
    private float maxTime = 0.25f;
    private bool calcTimeSinceListDrag;

    /// <summary>
    /// Counters started during the current run. Once playback is no longer running, stopAllCounters
    /// resets and clears them.
    /// </summary>
    private List<CreateCounter> m_counters = new List<CreateCounter>();
    /// <summary>
    /// Repeat interval, in seconds, for most playback polls.
    /// </summary>
    private float m_crInterval = 0.2f;

    //Create the play mode
    private BehaviorNode m_currentNode;
    /// <summary>
    /// Index of the running node in BuildAreaObjects. A value of 0, the start object's slot, tells
    /// OnPlay to choose a starting node; stopThePlayback sets it back to 0.
    /// </summary>
    private int m_currentIndex;

    private GameObject m_theLast;

    /// <summary>
    /// Playback reaches the robot through this timeline: frames are inserted into it, and
    /// timeLine.SC and its BLE carry the live device calls.
    /// </summary>
    public TimelineManager timeLine;
    public PlayPauseButton playBtn;
    public GameObject behaviourPlayPanel;
    public HumanoidMode humanoidMode;

    [SerializeField] BBModeToggle modeToggleButton;

    public lights_short rb_lights_short;
    public lights_tall rb_lights_tall;
    private PelrolixConfig.MODEL m_currentModel;

    /// <summary>
    /// Set in Awake. The static isOffline reads the device state through it.
    /// </summary>
    public static buildBehavior instance;

    private bool m_draggingSomething;
    /// <summary>
    /// Starting or ending a drag leaves delete mode and clears swipedArrow. Ending a drag also
    /// restarts the post-drag timer in Update. The mode toggle is blocked for as long as a drag
    /// lasts.
    /// </summary>
    public bool draggingSomething {
        get { return m_draggingSomething; }
        set {
            if (m_deleteMode) {
                DeleteMode(false);
            }
            m_draggingSomething = value;
            calcTimeSinceListDrag = !value;
            timeSinceLastDrag = 0;
            swipedArrow = null;
            modeToggleButton.canToggle = !value;
        }
    }

    /// <summary>
    /// Returns the post-drag time, which Update caps at 0.25 s.
    /// </summary>
    public float GetTimeSingLastDrag() {
        return timeSinceLastDrag;
    }

    private bool m_modified;
    public bool Modified { get {
        return m_modified; }
        set {
            m_modified = value;
        }
    }

    /// <summary>
    /// Only one editor panel exists at a time. Assigning a new panel, or null, destroys the
    /// previous one. canCreateEditorPanel is false while a panel is open, while delete mode is on,
    /// or while an icon is being dragged.
    /// </summary>
    private static GameObject m_activeEditorPanel;
    public static bool canCreateEditorPanel { get {
        return m_activeEditorPanel == null && !m_deleteMode && DragMe.m_DraggingIcon == null; }}
    public static GameObject activeEditorPanel { get {
        return m_activeEditorPanel; } set {
            if (m_activeEditorPanel != null) {
                Destroy(m_activeEditorPanel);
            }
            m_activeEditorPanel = value;
        }}
    public static bool hasActiveEditor { get {
        return m_activeEditorPanel != null; }}

    public float swipeTime = 1f;
    private static bool m_deleteMode = false;
    public static bool DELETING { get {
        return m_deleteMode; }}
    public GameObject CurrentComponent;

    private bool m_swipeModeActive;
    /// <summary>
    /// Turning swipe mode on records the touch start time and position and spawns the swipe
    /// indicator under the pointer. Turning it off destroys the indicator. Either way the node
    /// block panels end up active exactly while swipe mode is on.
    /// </summary>
    public bool swipeModeActive { get {
        return m_swipeModeActive; } set {
            m_swipeModeActive = value;
            if (m_swipeModeActive) {
                m_touchStart = DateTime.Now;
                m_touchStartLocation = Input.mousePosition;
                GameObject newObj = Instantiate(swipeArtPrefab);
                m_swipeIndicator = newObj.transform;
                m_swipeIndicator.parent = transform;
                m_swipeIndicator.position = uiCam.ScreenToWorldPoint(Input.mousePosition);
            }
            else {
                if (m_swipeIndicator != null) {
                    Destroy(m_swipeIndicator.gameObject);
                }
            }
            swipedArrow = null;
            foreach (GameObject panel in m_nodeBlockPanels) {
                panel.SetActive(m_swipeModeActive);
            }
        }}
    /// <summary>
    /// Arrow under the current swipe. On mouse release, Update cuts its connection if the pointer
    /// moved more than 20 pixels.
    /// </summary>
    public ArrowHelper swipedArrow;
    private DateTime m_touchStart;
    private Vector3 m_touchStartLocation;
    public GameObject swipeArtPrefab;
    [SerializeField] GameObject[] m_nodeBlockPanels;
    public Camera uiCam;
    private Transform m_swipeIndicator;

    /// <summary>
    /// Inserting onto an arrow is allowed when no arrow is being dragged over, or when that arrow
    /// is not an else arrow.
    /// </summary>
    public bool canInsertOnArrow { get {
        if (dragArrow == null) {
            return true;
        }
        return !dragArrow.isElse; }}

    //Arrow position stuff
    public ArrowHelper dragArrow;

    public AlertDialog alertDialog;
    public GameObject visualButtonPrefab;
    public GameObject textDisplayPrefab;
    public AudioSource dragStartSFX;
    public AudioSource dragEndSFX;
    public AudioSource clickSFX;
    public AudioSource cutSFX;
    public AudioSource trashSFX;
    public AudioSource reconnectSFX;
    public AudioSource buttonClickSFX;
    public GameObject timeOfDayPrefab;

    private TimeOfDayDisplay m_timeOfDayDisplay;

    /// <summary>
    /// Playback condition slots. RunBehaviorNode fills slot one and then slot two (two slots are
    /// needed for combos), and puts an else branch's node in m_elseNode. A met condition clears its
    /// slot. m_elseTriggered makes SkipToNext follow the else connection.
    /// </summary>
    private BehaviorNode m_checkNodeOne;
    private BehaviorNode m_checkNodeTwo;
    private BehaviorNode m_elseNode;
    private bool m_elseTriggered;

    [SerializeField] ComboWarningText m_comboWarning;
    /// <summary>
    /// True while an AND combo runs. SkipToNext and the stop methods then wait until both slots are
    /// cleared.
    /// </summary>
    private bool m_logicAND;

    /// <summary>
    /// Shown only while playing without a device connection.
    /// </summary>
    [SerializeField] Button m_offlineStopButton;
    [SerializeField] Button m_offlineSkipButton;
    /// <summary>
    /// Node to resume from. OnPlay uses it unless it is an else node, a combo part or an orphan.
    /// </summary>
    private BehaviorNode m_pauseNode;

    /// <summary>
    /// On-screen trigger buttons and text boxes currently shown. They are laid out relative to each
    /// other in StartButtonTrigger and StartTextDisplay.
    /// </summary>
    private List<VisualDisplayButton> m_displayedButtons = new List<VisualDisplayButton>();
    private List<TextDisplay> m_displayedTexts = new List<TextDisplay>();

    /// <summary>
    /// Set when a run starts a counter, so that Update resets every started counter once playback
    /// stops.
    /// </summary>
    private bool m_resetCounters;
    /// <summary>
    /// Time.time deadline set by PlayTrigger; 0 means nothing is pending.
    /// </summary>
    private float playTriggerTimer;
    private float playTriggerDuration = 1f;

    [SerializeField] GameObject tooltip;

    /// <summary>
    /// Nodes whose orphan check is in progress. It stops DetermineNodeOrphan from recursing forever
    /// around a loop of connections.
    /// </summary>
    private List<BehaviorNode> m_orphanChecks = new List<BehaviorNode>();

    private PinchZoom pinchZoom;

    /// <summary>
    /// Robot camera depth saved before an offline animation raises it to 6; stopAnimation restores
    /// it.
    /// </summary>
    private float lastCameraDepth;
    private bool servoTriggerActive;
    private bool limAnimationActive;
    /// <summary>
    /// BLE write and update states saved before a LIM or servo trigger disables them, and put back
    /// when that ends.
    /// </summary>
    private bool servoWriteStateSave = true;
    private bool servoUpdateStateSave = true;
    /// <summary>
    /// Next Time.time at which the trigger LEDs toggle (every 0.5 s), and whether they are lit now.
    /// </summary>
    private float meccaBrainFlashTime;
    private bool meccaBrainFlashOn;
    /// <summary>
    /// Watched buttons that are still held down. The brain-button trigger fires only after all of
    /// them are released.
    /// </summary>
    private bool waitForBlue;
    private bool waitForRed;
    private bool waitForGreen;
    private bool waitForYellow;
    private bool seenTooltip;




    /// <summary>
    /// Sets the singleton and wires the offline buttons and the play listener. pinchZoom must be
    /// fetched before CreateNewBehavior, which resets the zoom when a PinchZoom exists. The empty
    /// behavior starts with play disabled because the start object has no connection yet.
    /// </summary>
    void Awake() {
        instance = this;

        pinchZoom = GetComponent<PinchZoom>();
        m_offlineSkipButton.onClick.AddListener(SkipButtonPress);
        m_offlineStopButton.onClick.AddListener(StopButtonPressed);
        CreateNewBehavior();

        playBtn.playButton.AddListener(OnPlay);
        playBtn.Interactable = false;
    }

    void Start() {
    }

    /// <summary>
    /// Marks the builder active and resolves any node left waiting for a file choice.
    /// </summary>
    void OnEnable() {
        m_BBIsActive = true;
        TriggerLoadClose();
    }

    void OnDisable() {
        m_BBIsActive = false;
    }

	/// <summary>
	/// Offline-only pause. The OnPlay listener is removed before the stop and only added back 0.1 s
	/// later in AddPlayCallback, so the playBtn.Stop() made there runs while OnPlay is detached.
	/// The current node is kept in m_pauseNode for resuming.
	/// </summary>
	public void ForcePause()
	{	
		if(isOffline && m_behavior_is_running)
		{
			playBtn.playButton.RemoveListener(OnPlay);
			stopThePlayback();
			m_pauseNode = m_currentNode;
			m_currentNode = null;
			m_behavior_is_running = false;
			Invoke("AddPlayCallback", 0.1f);
		}
    }

    /// <summary>
    /// Second half of ForcePause: resets the play button, hides the offline buttons and reattaches
    /// OnPlay.
    /// </summary>
    private void AddPlayCallback() {
        playBtn.Stop();
        m_offlineSkipButton.gameObject.SetActive(false);
        m_offlineStopButton.gameObject.SetActive(false);
        playBtn.playButton.AddListener(OnPlay);
    }

    /// <summary>
    /// Play-button listener. Starting hides the bottom menu, enables BLE updates and, if the start
    /// object is connected, resets idle counters, chooses the node and marks the run as running;
    /// Update then starts that node. Stopping hides the offline buttons and tears playback down.
    /// </summary>
    public void OnPlay(bool isPlaying) {
        if (isPlaying) {
            m_offlineSkipButton.gameObject.SetActive(isOffline);
            m_offlineStopButton.gameObject.SetActive(isOffline);

            if (!timeLine.SC.BLE.getUpdateState()) {
                timeLine.SC.BLE.setUpdateState(true);
            }

            PageManagerSingleton.Instance.bottomMenu.OffScreen(true);

            // With no node on the start object, nothing is set to running.
            if (m_startGameObject.GetComponent<checkConection>().objectConnected != null) {
                foreach (RectTransform rcTr in BuildAreaObjects) {
                    CreateCounter cc = rcTr.GetComponent<CreateCounter>();
                    if (cc != null && cc.isCounting == false) {
                        cc.CounterReset();
                    }
                }

                // m_currentIndex is 0 only when play starts fresh. It resumes from the paused node
                // unless that node is an else node, part of a combo, or an orphan; otherwise it
                // starts from the node connected to the start object.
                if (m_currentIndex == 0) {
                    // starting node of behavior
                    if (m_pauseNode != null && !m_pauseNode.isElse && !m_pauseNode.isPartOfCombo && !m_pauseNode.isOrphan) {
                        m_currentNode = m_pauseNode;
                    }else {
                        m_currentNode = m_startGameObject.GetComponent<checkConection>().objectConnected;
                    }
                    // The resume or start node may be missing, in which case play ends at once.
                    if (m_currentNode == null) {
                        stopThePlayback();
                        return;
                    }
                    // Update uses this index to find the node to run.
                    this.m_currentIndex = BuildAreaObjects.IndexOf(BuildAreaObjects.Find(x => x == m_currentNode.GetComponent<RectTransform>()));
                }
                else {} // currentNode and currentIndex are already set to cached values from pause event

                // The timeline is reset only on the change from stopped to running, not when play
                // is pressed during a run.
                if (m_behavior_is_running == false) {
                    TimelineReset();
                    timeLine.TimelineGraphLinesActiveSet(false);
                    m_behavior_is_running = true;
                }
            }
        }else {
            m_offlineSkipButton.gameObject.SetActive(false);
            m_offlineStopButton.gameObject.SetActive(false);
            stopThePlayback();
        }
    }

    /// <summary>
    /// Shows the play panel at once and arms a 1-second delay. For example, a call at Time.time 10
    /// makes PlayTriggerCheck press play at 11, if play is still enabled then.
    /// </summary>
    public void PlayTrigger() {
        if (playBtn.Interactable) {
            PageManagerSingleton.Instance.bottomMenu.OffScreen(true);
            behaviourPlayPanel.SetActive(true);
        }
        playTriggerTimer = Time.time + playTriggerDuration;
    }

    /// <summary>
    /// Runs from Update. It fires once and clears the deadline.
    /// </summary>
    void PlayTriggerCheck() {
        if (playTriggerTimer != 0 && playTriggerTimer <= Time.time) {
            playTriggerTimer = 0;
            if (playBtn.Interactable) {
                Play();
            }
        }
    }

    public void Play() {
        playBtn.Play();
    }

    /// <summary>
    /// Keeps the node for resuming. stopThePlayback sets m_currentIndex to 0, so the next OnPlay
    /// takes the branch that uses m_pauseNode.
    /// </summary>
    public void PauseButtonPress() {
        print("pause button press");
        m_pauseNode = m_currentNode;
        stopThePlayback();
    }

    /// <summary>
    /// Offline skip. If the only time-of-day condition is the else branch, the else is taken
    /// through SkipToNext. Otherwise playback stops and the current node moves straight to the next
    /// normal node. With no next node, play ends and the resume point is cleared.
    /// </summary>
    public void SkipButtonPress() {
        bool checkIsTimeOfDay = (m_checkNodeOne != null && m_checkNodeOne.NodeType == BehaviorNodeTypes.BehaviorNodeType.TimeOfDay) ||
                                (m_checkNodeTwo != null && m_checkNodeTwo.NodeType == BehaviorNodeTypes.BehaviorNodeType.TimeOfDay);
        if (!checkIsTimeOfDay && m_elseNode != null && m_elseNode.NodeType == BehaviorNodeTypes.BehaviorNodeType.TimeOfDay) {
            m_elseTriggered = true;
            SkipToNext();
        } else {
            if (GetNextNode()) {
                stopThePlayback();
                m_checkNodeOne = null;
                m_checkNodeTwo = null;
                m_logicAND = false;
                playBtn.Play();
                // Both the current and the resume node become the successor, and the index is
                // recomputed from BuildAreaObjects.
                m_pauseNode = m_currentNode = GetNextNode();
                this.m_currentIndex = BuildAreaObjects.IndexOf(BuildAreaObjects.Find(x => x == m_currentNode.GetComponent<RectTransform>()));
                m_elseTriggered = false;
                m_elseNode = null;
            } else {
                m_pauseNode = null;
                stopThePlayback();
                playBtn.Stop();
            }
        }
    }

    /// <summary>
    /// Clears both the current and the resume node, so the next play begins from the start object.
    /// </summary>
    public void StopButtonPressed() {
        m_pauseNode = m_currentNode = null;
        stopThePlayback();
        playBtn.Stop();
    }

    /// <summary>
    /// Closes any open editor panel and discards an icon still being dragged, using the cleanup
    /// that matches its component.
    /// </summary>
    public void OnClose() {
        activeEditorPanel = null;

        if (DragMe.m_DraggingIcon != null) {
            if (DragMe.m_DraggingIcon.GetComponent<DragDrop>() != null) {
                DragDrop.CleanUp(DragMe.m_DraggingIcon.GetComponent<DragDrop>());
            } else {
                DragMe.cleanUp(DragMe.m_DraggingIcon);
            }
        }
    }

    /// <summary>
    /// The one place playback advances. In AND mode it returns while either slot is still set,
    /// unless the else won. For example, with timer AND voice, the timer finishing clears slot one
    /// and returns here; the voice match then clears slot two and advances. In OR mode the first
    /// met condition advances, and StopOtherNodesByType halts the rest.
    /// </summary>
    private void SkipToNext() {
        if (m_logicAND) {
            if ((m_checkNodeOne != null || m_checkNodeTwo != null) && !m_elseTriggered) {
                return;
            }
        }

        // Removes the running marker from the finished node and frees Update to start the next
        // one.
        DestroyRunComponentObj(m_currentIndex);
        m_somethingIsRunning = false;

        // Follows elseConnected when the else condition won and objectConnected otherwise. When
        // there is no successor, the run ends and the resume point is cleared.
        if (m_elseTriggered) {
            if (GetNextElseNode()) {
                StopOtherNodesByType();
                m_checkNodeOne = null;
                m_checkNodeTwo = null;
                m_logicAND = false;
                playBtn.Play();
                m_pauseNode = m_currentNode = GetNextElseNode();
                this.m_currentIndex = BuildAreaObjects.IndexOf(BuildAreaObjects.Find(x => x == m_currentNode.GetComponent<RectTransform>()));
                m_elseTriggered = false;
                m_elseNode = null;
            }else {
                m_pauseNode = null;
                stopThePlayback();
                playBtn.Stop();
            }
        }else if (GetNextNode()) {
            StopOtherNodesByType();
            m_checkNodeOne = null;
            m_checkNodeTwo = null;
            m_logicAND = false;
            playBtn.Play();
            m_pauseNode = m_currentNode = GetNextNode();
            this.m_currentIndex = BuildAreaObjects.IndexOf(BuildAreaObjects.Find(x => x == m_currentNode.GetComponent<RectTransform>()));
            m_elseTriggered = false;
            m_elseNode = null;
        }else {
            m_pauseNode = null;
            stopThePlayback();
            playBtn.Stop();
        }
    }

    /// <summary>
    /// Polled every 0.2 s once an Anim or FileAudio node starts. When the timeline stops playing,
    /// it clears those checks and advances.
    /// </summary>
    void AnimationState() {
        if (!m_behavior_is_running) {
            Debug.Log("playback stopped");
            stopThePlayback();
        } else if(!timeLine.AnimisPlaying) {
            Debug.Log("playback completed");
            EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.Anim);
            EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.FileAudio);
            stopAnimation();
            SkipToNext();
        }
    }

    /// <summary>
    /// Stops timeline audio and playback and cancels the poll. If feet were hidden, it restores
    /// them and, offline, the camera depth.
    /// </summary>
    void stopAnimation() {
        if (timeLine != null) {
            timeLine.playPause.Stop();
            timeLine.goAudioSource.Stop();
        }
        CancelInvoke("AnimationState");
        m_BBAnimPlay = false;

        if ( m_robotIndex > -1 ) {
			if ( isOffline ) {
                Camera robotCamera = GetRobotCamera();
                robotCamera.depth = lastCameraDepth;
            }
            m_robotFeet[ m_robotIndex ].SetActive( true );
        }
    }
    
    /// <summary>
    /// First poll comes 2 s after RunMeccabrain, so the LEDs stay lit about that long before the
    /// step completes.
    /// </summary>
    void MeccabrainState() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        } else if (m_meccabrainOn) {
            EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.Meccabrain);
            stopMeccabrain();
            SkipToNext();
        }
    }
    
    /// <summary>
    /// Turns all four brain LEDs off and cancels the poll.
    /// </summary>
    void stopMeccabrain() {
        ShowMeccaBrainLeds(false, false, false, false);
        m_meccabrainOn = false;
        CancelInvoke("MeccabrainState");
    }

    /// <summary>
    /// Schedules a single stopCountTime after m_myTimer seconds, unless one is already pending.
    /// </summary>
    void TimerState() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        }else if (!IsInvoking("stopCountTime")) {
            Invoke("stopCountTime", m_myTimer);
        }
    }

    /// <summary>
    /// Runs once a second. Each timer slot counts down and frees itself at 0 or below. For a
    /// 3-second timer, the ticks at 1, 2 and 3 s give 2, 1 and 0, so the step ends 3 s after it
    /// starts. An else timer reaching 0 sets m_elseTriggered instead.
    /// </summary>
    void UpdateTimer() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        }else {
            if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Timer)) {
                CreateTimerEditor oneTimer = m_checkNodeOne.GetComponent<CreateTimerEditor>();
                oneTimer.CurrentSeconds = oneTimer.CurrentSeconds - 1;
                if ( oneTimer.CurrentSeconds <= 0) {
                    oneTimer.IsCounting = false;
                    m_checkNodeOne = null;
                    stopCountTime();
                }
            }
            if (CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Timer)) {
                CreateTimerEditor twoTimer = m_checkNodeTwo.GetComponent<CreateTimerEditor>();
                twoTimer.CurrentSeconds = twoTimer.CurrentSeconds - 1;
                if ( twoTimer.CurrentSeconds <= 0) {
                    twoTimer.IsCounting = false;
                    m_checkNodeTwo = null;
                    stopCountTime();
                }
            }

            if (ElseIsType(BehaviorNodeTypes.BehaviorNodeType.Timer)) {
                CreateTimerEditor elseTimer = m_elseNode.GetComponent<CreateTimerEditor>();
                elseTimer.CurrentSeconds = elseTimer.CurrentSeconds - 1;
                if ( elseTimer.CurrentSeconds <= 0) {
                    m_elseTriggered = true;
                    elseTimer.IsCounting = false;
                    stopCountTime();
                }
            }
        }
    }

    /// <summary>
    /// Stops the timer polls (unless an AND partner timer is still counting) and then tries to
    /// advance.
    /// </summary>
    void stopCountTime() {
        stopTimer();
        SkipToNext();
    }
        
    /// <summary>
    /// In AND mode, while a timer slot is still set and the else has not won, the repeating
    /// UpdateTimer is kept so the other timer keeps counting.
    /// </summary>
    void stopTimer() {
        if (m_logicAND && m_elseTriggered == false) {
            if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Timer) ||
                CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Timer)) {
                return;
            }
        }
        m_myTimer = 0;
        CancelInvoke("UpdateTimer");
        CancelInvoke("TimerState");
    }

    /// <summary>
    /// Once a second. While both CurrentCounter and the counter's currentIndex are above 0, it
    /// counts down; if the counter has an else connection, that tick takes the else branch.
    /// Otherwise the normal branch is taken once the counter runs out. For example, with 3 and no
    /// else, ticks give 2, 1, 0 and the fourth tick advances.
    /// </summary>
    void CounterState() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        }else if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Counter)) {
            CreateCounter oneCounter = m_checkNodeOne.GetComponent<CreateCounter>();
            if (oneCounter.CurrentCounter > 0 && oneCounter.currentIndex > 0) {
                oneCounter.CurrentCounter--;
                if (oneCounter.GetComponent<checkConection>().elseConnected != null) {
                    m_checkNodeOne = null;
                    CancelInvoke("CounterState");
                    m_elseTriggered = true;
                    SkipToNext();
                }
            }else {
                m_checkNodeOne = null;
                oneCounter.isCounting = false;
                CancelInvoke("CounterState");
                SkipToNext();
            }
        }
    }

    /// <summary>
    /// Every 0.2 s. A passed check clears the time-of-day slots (AND mode) and advances. A passed
    /// else takes the else. A time-of-day else keeps the popup up. A check node with an else
    /// connection takes it at once. Otherwise the popup is shown and the poll keeps waiting.
    /// </summary>
    void TimeOfDayState() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        }else {
            bool passed = m_timeOfDayDisplay.CheckPassed();
            if (passed) {
                print("check passed?");
                if (m_logicAND && CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.TimeOfDay)) {
                    m_checkNodeOne = null;
                }
                if (m_logicAND && CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.TimeOfDay)) {
                    m_checkNodeTwo = null;
                }
                StopTimeOfDay(true);
            }else if (m_timeOfDayDisplay.CheckElsePassed()) {
                print("CheckElsePassed");
                m_elseTriggered = true;
                StopTimeOfDay(true);
            }else if (ElseIsType(BehaviorNodeTypes.BehaviorNodeType.TimeOfDay)) {
                ShowTimeOfDayPopup();
            }else if (m_checkNodeOne.GetComponent<checkConection>().elseConnected != null) {
                m_elseTriggered = true;
                StopTimeOfDay(true);
            }else {
                ShowTimeOfDayPopup();
            }
        }
    }

    void ShowTimeOfDayPopup() {
        m_timeOfDayDisplay.gameObject.SetActive(true);
    }

    /// <summary>
    /// One popup serves the whole run. The first time-of-day node creates it hidden and stores its
    /// time as the main or else time. Later nodes add a second or else time to the same popup.
    /// </summary>
    void SetupTimeOfDayPopup(CreateTimeOfDayEditor dayData, bool isElse) {
        if (m_timeOfDayDisplay == null) {
            GameObject go = Instantiate<GameObject>(timeOfDayPrefab);
            m_timeOfDayDisplay = go.GetComponent<TimeOfDayDisplay>();
            if (isElse) {
                m_timeOfDayDisplay.AddElseTime(dayData);
            }else {
                m_timeOfDayDisplay.Initialize(dayData);
            }
            go.transform.SetParent(BehaviorBuilderPage.Instance.gameObject, false);
            go.SetActive(false);
        }else {
            if (isElse) {
                m_timeOfDayDisplay.AddElseTime(dayData);
            }else {
                m_timeOfDayDisplay.AddSecondTime(dayData);
            }
        }
    }

    /// <summary>
    /// Cancels the poll and destroys the popup. Cleanup passes false so tearing down does not
    /// trigger an advance.
    /// </summary>
    void StopTimeOfDay(bool skip = true) {
        if (IsInvoking("TimeOfDayState")) {
            CancelInvoke("TimeOfDayState");
        }
        if (m_timeOfDayDisplay != null) {
            Destroy(m_timeOfDayDisplay.gameObject);
        }
        if (skip) {
            SkipToNext();
        }
    }
                                                                            
    /// <summary>
    /// Does nothing unless playback is running. Otherwise it removes the running marker, resets the
    /// index to 0, drops the LIM callback, stops every kind of node activity, clears the slots and
    /// combo state, and restores the bottom menu.
    /// </summary>
    void stopThePlayback() {
        if (m_behavior_is_running) {
            DestroyRunComponentObj( m_currentIndex );
			m_currentIndex = 0;

            m_somethingIsRunning = false;
            m_behavior_is_running = false;
            timeLine.SC.BLE.getLIMInfoCallback = null;
            CleanUpPlayback();
            m_checkNodeOne = null;
            m_checkNodeTwo = null;
            m_logicAND = false;
            m_elseNode = null;
            m_elseTriggered = false;
            PageManagerSingleton.Instance.bottomMenu.OffScreen(false);
            m_comboWarning.ShowWarning(false, Vector3.zero);
		}
	}

    /// <summary>
    /// Stops each activity type whatever actually ran. StopButtonTrigger and StopTextDisplay get
    /// null to remove every shown button and text, and StopTimeOfDay gets false so nothing
    /// advances.
    /// </summary>
    void CleanUpPlayback() {
        stopTimer();
        StopAllTimers();
        stopMeccabrain();
        stopAnimation();
        CleanUpLIM();
        stopEyeLeds();
        stopServoLeds();
        OutputServoStop();
        OutputMotorsStop();
        StopServoTrigger();
        StopMeccaBrainTrigger();
        StopVoiceTrigger();
        StopButtonTrigger(null);
        StopTextDisplay(null);
        StopTimeOfDay(false);
    }

    /// <summary>
    /// Resets every timer editor in the scene, not only the ones in the condition slots.
    /// </summary>
    void StopAllTimers() {
        CreateTimerEditor[] allTimers = GameObject.FindObjectsOfType<CreateTimerEditor>();
        for (int i = 0; i < allTimers.Length; i++) {
            allTimers[i].TimerReset();
        }
    }

    /// <summary>
    /// Stops whatever the slot and else nodes are still doing, so the branches that lost in an OR
    /// combo do not keep running after the step advances.
    /// </summary>
    void StopOtherNodesByType() {
        StopNodePlaybackByType(m_checkNodeOne);
        StopNodePlaybackByType(m_checkNodeTwo);
        StopNodePlaybackByType(m_elseNode);
        StopAllTimers();
    }

    /// <summary>
    /// Maps a node's type to its stop method. Counters need nothing here. ServoLED nodes stop the
    /// servo, eye or brain lights according to their lightType.
    /// </summary>
    void StopNodePlaybackByType(BehaviorNode bn) {
        if (bn == null) {
            return;
        }
        switch (bn.NodeType) {
            case BehaviorNodeTypes.BehaviorNodeType.Anim:
            case BehaviorNodeTypes.BehaviorNodeType.FileAudio:
                stopAnimation();
                break;
            case BehaviorNodeTypes.BehaviorNodeType.Servo:
                StopServoTrigger();
                break;
            case BehaviorNodeTypes.BehaviorNodeType.OutputServo:
                OutputServoStop();
                break;
            case BehaviorNodeTypes.BehaviorNodeType.OutputMotor:
                stopAllMotors();
                break;
            case BehaviorNodeTypes.BehaviorNodeType.MeccabrainTrigger:
                StopMeccaBrainTrigger();
                break;
            case BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger:
                StopVoiceTrigger();
                break;
            case BehaviorNodeTypes.BehaviorNodeType.ButtonTrigger:
                StopButtonTrigger(null);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.Timer:
                stopTimer();
                break;
            case BehaviorNodeTypes.BehaviorNodeType.Counter:
                break;
            case BehaviorNodeTypes.BehaviorNodeType.ServoLED:
                CreateLedServo cls = bn.GetComponent<CreateLedServo>();
                if (cls.lightType == BBLightEditor.LightType.Servos) {
                    stopServoLeds();
                } else if (cls.lightType == BBLightEditor.LightType.Eyes) {
                    stopEyeLeds();
                } else if (cls.lightType == BBLightEditor.LightType.Meccabrain) {
                    stopMeccabrain();
                }
                break;
            case BehaviorNodeTypes.BehaviorNodeType.OutputText:
                StopTextDisplay(null);
                break;
            case BehaviorNodeTypes.BehaviorNodeType.TimeOfDay:
                StopTimeOfDay(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sends a STOP at speed 0 to every roller address, which sets the speed to 0, and then sets
    /// motorOutputSpeed to 255 after the loop.
    /// </summary>
    void stopAllMotors() {
        foreach (ComponentAddress ca in BehaviorBuilderPage.Instance.ComponentAddresses( COMPONENT.ROLLER ).Values)
        {
        	OutputMotorExecute(RollerComponent.DIRECTION.STOP, timeLine.currentFrame, ca.module, ca.slot, 0);
        }
	    BluetoothLE.instance.motorOutputSpeed = 255;
    }

    /// <summary>
    /// Called from Update once playback has stopped. It resets each started counter, empties the
    /// list and cancels the counter poll.
    /// </summary>
    void stopAllCounters() {
        m_resetCounters = false;
        for (int i = 0; i < m_counters.Count; i++) {
            m_counters[i].IsCounting = false;
            m_counters[i].CounterReset();
        }
        m_counters.Clear();
        CancelInvoke("CounterState");
    }

    /// <summary>
    /// First poll comes after the eye fade duration set in RunEyeLight.
    /// </summary>
    void eyeLightState() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        } else if (m_eyeLightOn) {
            EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.EyeLight);
            stopEyeLeds();
            SkipToNext();
        }
    }

    void stopEyeLeds() {
        m_eyeLightOn = false;
        CancelInvoke("eyeLightState");
    }

    void LedServoState() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        } else if (m_ledServoOn) {
            EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.ServoLED);
            stopServoLeds();
            SkipToNext();
        }
    }

    void stopServoLeds() {
        m_ledServoOn = false;
        CancelInvoke("LedServoState");
    }

    /// <summary>
    /// A drone gets the servo color directly. Otherwise a color frame event is inserted at the
    /// given timeline frame.
    /// </summary>
    void turnOnLedServo(Color myColor, int currentFrame, int module, int slot) {
        if ( timeLine.SC.BLE.IsDrone() ) {
            timeLine.SC.setServoColor(module, slot, myColor);
        } else {
            ServoFrameEvent sfe = new ServoFrameEvent();
            sfe.color = myColor;
            timeLine.InsertFrameEvent(sfe, currentFrame, module, slot);
        }
    }

    void OutputServoState() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        } else if (!timeLine.AnimisPlaying) {
            EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.OutputServo);
            OutputServoStop();
            SkipToNext();
        }
    }

    /// <summary>
    /// Ends a servo movement: unblocks animations, stops the timeline and clears the inserted
    /// frames.
    /// </summary>
    void OutputServoStop() {
        preventAnim = false;
        m_servoOn = false;
        m_servoCounter = 0;
        timeLine.playPause.Stop();
        timeLine.ClearAnimation();
        CancelInvoke("OutputServoState");
    }

    /// <summary>
    /// Turns a target angle into one frame event per step, moving from the servo's current angle.
    /// Speeds 5, 25, 45, 70 and 90 map to 2, 4, 6, 8 and 10 degrees per frame; any other speed
    /// leaves the step at 0. Frame numbers past TimelineManager.MAX_FRAMES wrap back to the start
    /// of the timeline.
    /// </summary>
    void OutputServoTurnOn(float angle, int currentFrame, int module, int slot, int speed) {
        preventAnim = true;
        int index = timeLine.SC.getServoIndex( module, slot );
        float currentAngle = servoToAngle(index);

        float unitAngle = 0f;
        switch (speed) {
            case 5:
                unitAngle = 2f;
                break;
            case 25:
                unitAngle = 4f;
                break;
            case 45:
                unitAngle = 6f;
                break;
            case 70:
                unitAngle = 8f;
                break;
            case 90:
                unitAngle = 10f;
                break;
        }

        ServoFrameEvent sfe = new ServoFrameEvent();
        sfe.angle = currentAngle;

        // For example, going from 10 to -5 at speed 25: 10 at frame +1, then 6, 2, -2 and a
        // clamped -5 at frames +2 to +5.
        int offset = 1; // leave initial position in for 1 frame

        timeLine.InsertFrameEvent(sfe, currentFrame + offset, module, slot);

        int tempFrame = currentFrame + offset;

        if (angle < currentAngle) {
            while (angle < currentAngle) {

                offset++;

                currentAngle -= unitAngle;
                if (currentAngle < angle) {
                    currentAngle = angle;
                }
                ServoFrameEvent sfel = new ServoFrameEvent();
                sfel.angle = currentAngle;
                tempFrame = currentFrame + offset;
                if (tempFrame >= TimelineManager.MAX_FRAMES) {
                    tempFrame -= TimelineManager.MAX_FRAMES;
                }
                timeLine.InsertFrameEvent(sfel, tempFrame, module, slot);
            }
        }
        else if (angle > currentAngle) {
            while (angle > currentAngle) {

                offset++;

                currentAngle += unitAngle;
                if (currentAngle > angle) {
                    currentAngle = angle;
                }
                ServoFrameEvent sfer = new ServoFrameEvent();
                sfer.angle = currentAngle;
                tempFrame = currentFrame + offset;
                if (tempFrame >= TimelineManager.MAX_FRAMES) {
                    tempFrame -= TimelineManager.MAX_FRAMES;
                }
                timeLine.InsertFrameEvent(sfer, tempFrame, module, slot);
            }
        }
        else {
            ServoFrameEvent sfec = new ServoFrameEvent();
            sfec.angle = angle;
            timeLine.InsertFrameEvent(sfec, currentFrame, module, slot);
            timeLine.InsertFrameEvent(sfec, currentFrame + 1, module, slot);
            timeLine.InsertFrameEvent(sfec, currentFrame + 2, module, slot);
            offset = 3;
        }

        // Starts the timeline. OutputServoState advances once the timeline stops playing.
        timeLine.PlayPause(true);
    }

    /// <summary>
    /// First poll comes after the longest motor duration. The step then ends on that poll.
    /// </summary>
    void OutputMotorsState() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        } else if (m_motorsOn) {
            EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.OutputMotor);
            OutputMotorsStop();
            SkipToNext();
        }
    }

    void OutputMotorsStop() {
        m_motorsOn = false;
        stopAllMotors();
        timeLine.ClearAnimation();
        CancelInvoke("OutputMotorsState");
    }

    /// <summary>
    /// Maps the UI speed to the BLE motor speed: 0, 5, 25, 45, 70 and 90 give 0, 5, 10, 15, 20 and
    /// 25, and any other value leaves it unchanged. A drone drives slot 0 as the left side and any
    /// other slot as the right side, so STOP sends both flags false. Otherwise a roller frame event
    /// carrying the unmapped speed is inserted.
    /// </summary>
    void OutputMotorExecute(RollerComponent.DIRECTION direction, int currentFrame, int module, int slot, float speed) {
        switch((int)speed) {
            case 0:
                // stopping
                BluetoothLE.instance.motorOutputSpeed = 0;
                break;
            case 5:
                BluetoothLE.instance.motorOutputSpeed = 5;
                break;
            case 25:
                BluetoothLE.instance.motorOutputSpeed = 10;
                break;
            case 45:
                BluetoothLE.instance.motorOutputSpeed = 15;
                break;
            case 70:
                BluetoothLE.instance.motorOutputSpeed = 20;
                break;
            case 90:
                BluetoothLE.instance.motorOutputSpeed = 25;
                break;
        }
        if ( timeLine.SC.BLE.IsDrone() ) {
            if ( slot == 0 ) {
                timeLine.SC.setMoveLeft( ( direction == RollerComponent.DIRECTION.FORWARD ), ( direction == RollerComponent.DIRECTION.BACKWARD ) );
            } else {
                timeLine.SC.setMoveRight( ( direction == RollerComponent.DIRECTION.FORWARD ), ( direction == RollerComponent.DIRECTION.BACKWARD ) );
            }
        } else {
            RollerFrameEvent rfe = new RollerFrameEvent();
            rfe.direction = direction;
            rfe.speed = speed;
            timeLine.InsertFrameEvent(rfe, currentFrame, module, slot);
        }
    }
    
    /// <summary>
    /// Seconds to wait for a LIM to finish: its duration plus one.
    /// </summary>
    float m_myTimer;
    /// <summary>
    /// BLE callback, or a direct call in the editor with a 5 s duration. It stops the timeline,
    /// saves and then disables BLE write and update, plays the LIM, and schedules LIMState. A 5 s
    /// LIM therefore ends after 6 s. The running node must carry a fileObjectInformation in its
    /// children.
    /// </summary>
    public void GetLIMInfoCallback(byte lim, float duration, string name) {
        m_myTimer = (duration + 1f);
        timeLine.SC.BLE.getLIMInfoCallback = null;
        fileObjectInformation foInfo = BuildAreaObjects[m_currentIndex].GetComponentInChildren<fileObjectInformation>();
        byte limIndex = (byte) (System.Convert.ToInt32(foInfo.MyInfoFile.filePath));
        Debug.Log("Playing LIM (" + lim + ") " + limIndex + " for " + m_myTimer);
        timeLine.PlayPause(false);

        servoWriteStateSave = timeLine.SC.BLE.getWriteState();
        timeLine.SC.BLE.setWriteState(false);

        servoUpdateStateSave = timeLine.SC.BLE.getUpdateState();
        timeLine.SC.BLE.setUpdateState(false);

        limAnimationActive = true;
        timeLine.SC.BLE.playLIM(lim);
        if (!IsInvoking("LIMState")) {
            InvokeRepeating("LIMState", m_myTimer, m_crInterval);
        }
    }

    /// <summary>
    /// The first call ends the LIM (CleanUpLIM cancels the repeat) and advances.
    /// </summary>
    public void LIMState() {
        CleanUpLIM();
        SkipToNext();
    }

    /// <summary>
    /// Clears any Anim check and puts back the saved BLE states. It also runs during every playback
    /// cleanup, where it writes back whatever values were saved last (true at first).
    /// </summary>
    public void CleanUpLIM() {
        EndCheckByType(0, BehaviorNodeTypes.BehaviorNodeType.Anim);
        timeLine.SC.BLE.setWriteState(servoWriteStateSave);
        timeLine.SC.BLE.setUpdateState(servoUpdateStateSave);
        limAnimationActive = false;
        timeLine.SC.BLE.getLIMInfoCallback = null;
        CancelInvoke("LIMState");
    }

    /// <summary>
    /// Converts a raw servo position to degrees: (raw - 24) / 208 * 180 - 90, then negated and
    /// clamped to ±90. A raw 24 gives 90, 128 gives 0 and 232 gives -90.
    /// </summary>
    float servoToAngle(int index) {
        float currentWay = timeLine.SC.BLE.actualPos[index];
        currentWay = ( currentWay - 24.0f ) * ( 1.0f / 208.0f );
        currentWay = ( currentWay * 180.0f ) - ( 180.0f / 2.0f );
        currentWay = -currentWay;
        currentWay = Mathf.Clamp( currentWay, -90.0f, 90.0f );
        return currentWay;
    }

    /// <summary>
    /// Polled every 0.2 s, starting 1 s after the node starts. Offline, a servo condition counts as
    /// met at once. Online, a servo index from 0 to 7 registers CheckServoPos as the BLE position
    /// callback and disables writes once, saving the previous state. Any other index drops the
    /// slot, or takes the else for an else node.
    /// </summary>
    void CheckServoTrigger() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        }else {
            if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Servo)) {
                if (isOffline) {
                    servoTriggerActive = true;
                    m_checkNodeOne = null;
                    StopServoTrigger();
                    SkipToNext();
                    return;
                } else {
                    TriggerServo ts = m_checkNodeOne.GetComponent<TriggerServo>();
                    int index = timeLine.SC.getServoIndex( ts.servoAddress.module, ts.servoAddress.slot );
                    if ( index >= 0 && index < 8 ) {
                        timeLine.SC.BLE.getServoPosCallback = CheckServoPos;
                        if (!servoTriggerActive) {
                            servoTriggerActive = true;
                            servoWriteStateSave = timeLine.SC.BLE.getWriteState();
                            timeLine.SC.BLE.setWriteState(false);
                        }
                    } else {
                        m_checkNodeOne = null;
                        StopServoTrigger();
                    }
                }
            }
            if (CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Servo)) {
                if (isOffline) {
                    servoTriggerActive = true;
                    m_checkNodeTwo = null;
                    StopServoTrigger();
                    SkipToNext();
                    return;
                } else {
                    TriggerServo ts = m_checkNodeTwo.GetComponent<TriggerServo>();
                    int index = timeLine.SC.getServoIndex( ts.servoAddress.module, ts.servoAddress.slot );
                    if ( index >= 0 && index < 8 ) {
                        timeLine.SC.BLE.getServoPosCallback = CheckServoPos;
                        if (!servoTriggerActive) {
                            servoTriggerActive = true;
                            servoWriteStateSave = timeLine.SC.BLE.getWriteState();
                            timeLine.SC.BLE.setWriteState(false);
                        }
                    } else {
                        m_checkNodeTwo = null;
                        StopServoTrigger();
                    }
                }
            }

            if (ElseIsType(BehaviorNodeTypes.BehaviorNodeType.Servo)) {
                TriggerServo ts = m_elseNode.GetComponent<TriggerServo>();
                int index = timeLine.SC.getServoIndex( ts.servoAddress.module, ts.servoAddress.slot );
                if ( index >= 0 && index < 8 ) {
                    timeLine.SC.BLE.getServoPosCallback = CheckServoPos;
                    if (!servoTriggerActive) {
                        servoTriggerActive = true;
                        servoWriteStateSave = timeLine.SC.BLE.getWriteState();
                        timeLine.SC.BLE.setWriteState(false);
                    }
                } else {
                    m_elseTriggered = true;
                    StopServoTrigger();
                }
            }
        }
    }

    /// <summary>
    /// BLE position callback. For each servo slot, and for a servo else, every comparison must
    /// hold: the loop stops at the first false one, and an empty list counts as met. For example,
    /// &gt; -10 and &lt; 30 at 12 degrees passes, and the slot is cleared and the step advances.
    /// </summary>
    void CheckServoPos() {
        if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Servo)) {
            TriggerServo ts = m_checkNodeOne.GetComponent<TriggerServo>();
            int index = timeLine.SC.getServoIndex( ts.servoAddress.module, ts.servoAddress.slot );
            float modAng = servoToAngle(index);
            bool opCheck = true;
            foreach (ServoComparison sc in ts.inputs) {
                switch (sc.operation) {
                    case LogicOp.higher:
                        opCheck = modAng > sc.angle;
                        Debug.Log("Got " + modAng + " > " + sc.angle + " = " + opCheck);
                        break;
                    case LogicOp.less:
                        opCheck = modAng < sc.angle;
                        Debug.Log("Got " + modAng + " < " + sc.angle + " = " + opCheck);
                        break;
                }
                if (opCheck == false) {
                    break;
                }
            }

            if (opCheck == true) {
                m_checkNodeOne = null;
                StopServoTrigger();
                SkipToNext();
            }
        }

        if (CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Servo)) {
            TriggerServo ts = m_checkNodeTwo.GetComponent<TriggerServo>();
            int index = timeLine.SC.getServoIndex( ts.servoAddress.module, ts.servoAddress.slot );
            float modAng = servoToAngle(index);
            bool opCheck = true;
            foreach (ServoComparison sc in ts.inputs) {
                switch (sc.operation) {
                    case LogicOp.higher:
                        opCheck = modAng > sc.angle;
                        Debug.Log("Got " + modAng + " > " + sc.angle + " = " + opCheck);
                        break;
                    case LogicOp.less:
                        opCheck = modAng < sc.angle;
                        Debug.Log("Got " + modAng + " < " + sc.angle + " = " + opCheck);
                        break;
                }
                if (opCheck == false) {
                    break;
                }
            }

            if (opCheck == true) {
                m_checkNodeTwo = null;
                StopServoTrigger();
                SkipToNext();
            }
        }

        if (ElseIsType(BehaviorNodeTypes.BehaviorNodeType.Servo)) {
            TriggerServo ts = m_elseNode.GetComponent<TriggerServo>();
            int index = timeLine.SC.getServoIndex( ts.servoAddress.module, ts.servoAddress.slot );
            float modAng = servoToAngle(index);
            bool opCheck = true;
            foreach (ServoComparison sc in ts.inputs) {
                switch (sc.operation) {
                    case LogicOp.higher:
                        opCheck = modAng > sc.angle;
                        Debug.Log("Got " + modAng + " > " + sc.angle + " = " + opCheck);
                        break;
                    case LogicOp.less:
                        opCheck = modAng < sc.angle;
                        Debug.Log("Got " + modAng + " < " + sc.angle + " = " + opCheck);
                        break;
                }
                if (opCheck == false) {
                    break;
                }
            }

            if (opCheck == true) {
                m_elseTriggered = true;
                StopServoTrigger();
                SkipToNext();
            }
        }
    }

    /// <summary>
    /// In AND mode the trigger keeps polling while either servo slot is still set. The BLE write
    /// state is restored only if the trigger had changed it.
    /// </summary>
    void StopServoTrigger() {
        if (m_logicAND && m_elseTriggered == false) {
            if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.Servo)) {
                return;
            }
            if (CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.Servo)) {
                return;
            }
        }
        CancelInvoke("CheckServoTrigger");
        if (servoTriggerActive) {
            timeLine.SC.BLE.getServoPosCallback = null;
            timeLine.SC.BLE.setWriteState(servoWriteStateSave);
            servoTriggerActive = false;
        }
    }

    /// <summary>
    /// Brain-button callback set by RunMeccabrainTrigger. When any watched button is pressed, it
    /// records which watched buttons are down and swaps the callback to CheckMeccaBrainButtonUp, so
    /// the trigger fires on release.
    /// </summary>
    void CheckMeccaBrainButtonDown(bool blue, bool red, bool green, bool yellow) {
        TriggerMeccaBrain tbr = BuildAreaObjects[m_currentIndex].GetComponent<TriggerMeccaBrain>();
        print("buttons waiting : " + tbr.BlueBtn + " : " + tbr.GreenBtn + " : " + tbr.RedBtn + " : " + tbr.YellowBtn);
        print("timeLine waiting : " + timeLine.SC.BLE.meccaBlueButton + " : " + timeLine.SC.BLE.meccaGreenButton + " : " + timeLine.SC.BLE.meccaRedButton + " : " + timeLine.SC.BLE.meccaYellowButton);
        if ((tbr.BlueBtn && timeLine.SC.BLE.meccaBlueButton) || 
            (tbr.GreenBtn && timeLine.SC.BLE.meccaGreenButton) || 
            (tbr.RedBtn && timeLine.SC.BLE.meccaRedButton) || 
            (tbr.YellowBtn && timeLine.SC.BLE.meccaYellowButton)) {
            waitForBlue = tbr.BlueBtn && timeLine.SC.BLE.meccaBlueButton;
            waitForRed = tbr.RedBtn && timeLine.SC.BLE.meccaRedButton;
            waitForGreen = tbr.GreenBtn && timeLine.SC.BLE.meccaGreenButton;
            waitForYellow = tbr.YellowBtn && timeLine.SC.BLE.meccaYellowButton;
            timeLine.SC.BLE.OnMeccaBrainButtonsChanged = CheckMeccaBrainButtonUp;
            print("in if : " + waitForBlue + " : " + waitForRed + " " + waitForGreen + " : " + waitForYellow);
        }
    }

    /// <summary>
    /// Each release clears its wait flag. Once all are released, the branch is picked from the
    /// callback arguments in the order blue (5), red (7), green (4), yellow (6) — the output
    /// indices given those colors when the arrows are created — and the step advances.
    /// </summary>
    void CheckMeccaBrainButtonUp(bool blue, bool red, bool green, bool yellow) {
        TriggerMeccaBrain tbr = BuildAreaObjects[m_currentIndex].GetComponent<TriggerMeccaBrain>();
        checkConection cC = tbr.GetComponent<checkConection>();

        waitForBlue = waitForBlue && timeLine.SC.BLE.meccaBlueButton;
        waitForRed = waitForRed && timeLine.SC.BLE.meccaRedButton;
        waitForGreen = waitForGreen && timeLine.SC.BLE.meccaGreenButton;
        waitForYellow = waitForYellow && timeLine.SC.BLE.meccaYellowButton;

        if (!waitForBlue && !waitForRed && !waitForGreen && !waitForYellow) {
            print("input received : " + blue + " : " + green + " : " + red + " : " + yellow);
            print("buttons waiting : " + tbr.BlueBtn + " : " + tbr.GreenBtn + " : " + tbr.RedBtn + " : " + tbr.YellowBtn);
            if (blue && tbr.BlueBtn) {
                cC.SetSelectedNode(5);
            }else if (red && tbr.RedBtn) {
                cC.SetSelectedNode(7);
            }else if (green && tbr.GreenBtn) {
                cC.SetSelectedNode(4);
            }else if (yellow && tbr.YellowBtn) {
                cC.SetSelectedNode(6);
            }
            StopMeccaBrainTrigger();
            SkipToNext();
        }
    }

    /// <summary>
    /// Every 0.05 s. It flashes the watched buttons' LEDs, switching every 0.5 s. Offline there are
    /// no presses, so it picks the first watched button that has an output, in the same color
    /// order, and advances at once.
    /// </summary>
    void CheckMeccaBrainTrigger() {
        if (!m_behavior_is_running) {
            stopThePlayback();
        }else {
            if (Time.time >= meccaBrainFlashTime) {
                meccaBrainFlashOn = !meccaBrainFlashOn;
                meccaBrainFlashTime = Time.time + 0.5f;
                if (meccaBrainFlashOn) {
                    TriggerMeccaBrain tbr = BuildAreaObjects[m_currentIndex].GetComponent<TriggerMeccaBrain>();
                    ShowMeccaBrainLeds(tbr.BlueBtn, tbr.RedBtn, tbr.GreenBtn, tbr.YellowBtn);
                }else {
                    ShowMeccaBrainLeds(false, false, false, false);
                }
            }
            if (isOffline) {
                TriggerMeccaBrain tbr = BuildAreaObjects[m_currentIndex].GetComponent<TriggerMeccaBrain>();
                checkConection cC = tbr.GetComponent<checkConection>();
                if (tbr.BlueBtn && cC.HasNodeAtIndex(5)) {
                    cC.SetSelectedNode(5);
                }else if (tbr.RedBtn && cC.HasNodeAtIndex(7)) {
                    cC.SetSelectedNode(7);
                }else if (tbr.GreenBtn && cC.HasNodeAtIndex(4)) {
                    cC.SetSelectedNode(4);
                }else if (tbr.YellowBtn && cC.HasNodeAtIndex(6)) {
                    cC.SetSelectedNode(6);
                }
                StopMeccaBrainTrigger();
                SkipToNext();
            }
        }
    }

    /// <summary>
    /// Cancels the poll, drops the button callback, turns the LEDs off if lit and clears all wait
    /// flags.
    /// </summary>
    void StopMeccaBrainTrigger() {
        CancelInvoke("CheckMeccaBrainTrigger");
        timeLine.SC.BLE.OnMeccaBrainButtonsChanged = null;
        if (meccaBrainFlashOn) {
            ShowMeccaBrainLeds(false, false, false, false);
            meccaBrainFlashOn = false;
        }
        waitForBlue = waitForRed = waitForGreen = waitForYellow = false;
    }

    void ShowMeccaBrainLeds(bool blue, bool red, bool green, bool yellow) {
        timeLine.SC.setPCBLEDs(blue, red, green, yellow);
    }

    /// <summary>
    /// Re-enables word detection every 0.05 s for as long as a voice trigger waits.
    /// </summary>
    void CheckVoiceTrigger() {
        WordDetection word = GameObject.Find("WordDetection").GetComponent<WordDetection>();
        word.detectionActive = true;
    }

    /// <summary>
    /// In AND mode, listening goes on while either voice slot is still set. Otherwise it stops
    /// passive recognition, cancels the poll and unsubscribes the handler.
    /// </summary>
    void StopVoiceTrigger() {
        if (m_logicAND && m_elseTriggered == false) {
            if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger)) {
                return;
            }
            if (CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger)) {
                return;
            }
        }
        SpectrumMicrophone microphone = GameObject.Find("SpectrumMicrophone").GetComponent<SpectrumMicrophone>();
        microphone.StopPassiveRecognition();

        CancelInvoke("CheckVoiceTrigger");

        WordDetection word = GameObject.Find("WordDetection").GetComponent<WordDetection>();
        word.detectionActive = false;
        word.WordDetectedEvent -= WordDetectedHandler;
    }

    /// <summary>
    /// Compares the detected label with each voice slot and the voice else. A match removes that
    /// word from the detection list, clears the slot (or marks the else) and advances.
    /// </summary>
    void WordDetectedHandler(object sender, WordDetection.WordEventArgs args) {
        if (args.Details == null || string.IsNullOrEmpty(args.Details.Label)) return;

        print(args.Details.Label);
        WordDetection word = GameObject.Find("WordDetection").GetComponent<WordDetection>();
        if (CheckIsType(1, BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger)) {
            TriggerVoice time = m_checkNodeOne.GetComponent<TriggerVoice>();
            if (args.Details.Label == time.details.Label) {
                word.Words.Remove(time.details);
                m_checkNodeOne = null;
                StopVoiceTrigger();
                SkipToNext();
            }
        }

        if (CheckIsType(2, BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger)) {
            TriggerVoice time = m_checkNodeTwo.GetComponent<TriggerVoice>();
            if (args.Details.Label == time.details.Label) {
                word.Words.Remove(time.details);
                m_checkNodeTwo = null;
                StopVoiceTrigger();
                SkipToNext();
            }
        }

        if (ElseIsType(BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger)) {
            TriggerVoice time = m_elseNode.GetComponent<TriggerVoice>();
            if (args.Details.Label == time.details.Label) {
                word.Words.Remove(time.details);
                m_elseTriggered = true;
                StopVoiceTrigger();
                SkipToNext();
            }
        }
    }

    /// <summary>
    /// Spawns an on-screen button for the trigger and spreads all shown buttons along x. With n
    /// buttons, the first goes to -(n-1)*100, the last to +(n-1)*100 and the rest to 0; for two
    /// that is -100 and +100. Text boxes below y 100 are then raised by 150 per text.
    /// </summary>
    void StartButtonTrigger(TriggerButton trigger) {
        GameObject go = Instantiate<GameObject>(visualButtonPrefab);
        VisualDisplayButton vdb = go.GetComponent<VisualDisplayButton>();
        vdb.Initialize(trigger);
        Vector3 pos = go.transform.position;
        pos.y = 0;
        m_displayedButtons.Add(vdb);
        go.transform.position = pos;
        go.transform.SetParent(BehaviorBuilderPage.Instance.gameObject, false);

        for (int i = 0; i < m_displayedButtons.Count; i++) {
            VisualDisplayButton thisBtn = m_displayedButtons[i];

            pos = thisBtn.transform.localPosition;
            int mod = (m_displayedButtons.Count - 1) * 100;
            if (i == 0) {
                mod *= -1;
            }else if (i != m_displayedButtons.Count - 1) {
                mod *= 0;
            }
            pos.x = mod;
            thisBtn.transform.localPosition = pos;
        }

        if(m_displayedTexts.Count > 0 && m_displayedTexts[0].transform.position.y < 100)
        {
            for(int j = 0; j < m_displayedTexts.Count; j++)
            {
                Vector3 posT = m_displayedTexts[j].transform.position;
                posT.y += 150 * m_displayedTexts.Count;
                m_displayedTexts[j].transform.position = posT;
            }
        }

        go.transform.SetParent(BehaviorBuilderPage.Instance.gameObject, false);
    }

    /// <summary>
    /// Completion entry for a shown trigger button: it removes the button and tries to advance.
    /// </summary>
    public void CompleteButtonTrigger(TriggerButton trigger) {
        StopButtonTrigger(trigger);
        SkipToNext();
    }
    /// <summary>
    /// A trigger equal to m_elseNode marks the else as won. Because null equals a null m_elseNode,
    /// cleanup calls with null also set that flag, and their callers clear it afterwards. Outside
    /// AND mode, or when the else won, every button is removed; in AND mode only that trigger's
    /// button and slot are removed.
    /// </summary>
    void StopButtonTrigger(TriggerButton trigger) {
        if (trigger == m_elseNode) {
            m_elseTriggered = true;
        }
        if (trigger == null || m_logicAND == false || m_elseTriggered == true) {
            while (m_displayedButtons.Count > 0) {
                VisualDisplayButton vdb = m_displayedButtons[0];
                m_displayedButtons.RemoveAt(0);
                Destroy(vdb.gameObject);
            }
        }else {
            for (int i = 0; i < m_displayedButtons.Count; i++) {
                if (m_displayedButtons[i].trigger == trigger) {
                    if (m_checkNodeOne == trigger) {
                        m_checkNodeOne = null;
                    }
                    if (m_checkNodeTwo == trigger) {
                        m_checkNodeTwo = null;
                    }
                    VisualDisplayButton vdb = m_displayedButtons[i];
                    m_displayedButtons.RemoveAt(i);
                    Destroy(vdb.gameObject);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Stacks each new text 150 units below the previous ones. For example, with two texts already
    /// shown the new one sits at y -300; with buttons also shown it moves up by 150 * (2 + 1) to y
    /// 150.
    /// </summary>
    void StartTextDisplay(TextNode tNode) {
        GameObject go = Instantiate<GameObject>(textDisplayPrefab);
        TextDisplay td = go.GetComponent<TextDisplay>();
        td.Initialize(tNode);
        Vector3 pos = go.transform.position;
        pos.y = 0;
        pos.y -= m_displayedTexts.Count * 150;
        if (m_displayedButtons.Count > 0) {
            pos.y += 150 * (m_displayedTexts.Count + 1);
        }

        m_displayedTexts.Add(td);
        go.transform.position = pos;
        go.transform.SetParent(BehaviorBuilderPage.Instance.gameObject, false);
    }

    /// <summary>
    /// Completion entry for a shown text: it removes the text and tries to advance.
    /// </summary>
    public void CompleteTextDisplay(TextNode tNode) {
        StopTextDisplay(tNode);
        SkipToNext();
    }
    /// <summary>
    /// Same rules as StopButtonTrigger, applied to text boxes.
    /// </summary>
    void StopTextDisplay(TextNode tNode) {
        if (tNode == m_elseNode) {
            m_elseTriggered = true;
        }
        if (tNode == null || m_logicAND == false || m_elseTriggered == true) {
            while (m_displayedTexts.Count > 0) {
                TextDisplay td = m_displayedTexts[0];
                m_displayedTexts.RemoveAt(0);
                Destroy(td.gameObject);
            }
        }else {
            for (int i = 0; i < m_displayedTexts.Count; i++) {
                if (m_displayedTexts[i].textNode == tNode) {
                    if (m_checkNodeOne == tNode) {
                        m_checkNodeOne = null;
                    }
                    if (m_checkNodeTwo == tNode) {
                        m_checkNodeTwo = null;
                    }
                    TextDisplay td = m_displayedTexts[i];
                    m_displayedTexts.RemoveAt(i);
                    Destroy(td.gameObject);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// While the pointer is held, the swipe indicator follows it 75 pixels above the touch. On a
    /// device with more than one touch it follows the first touch. Local z is forced to 0 so the
    /// indicator stays on the canvas plane.
    /// </summary>
    void LateUpdate() {
        if (Input.GetMouseButton(0) && m_swipeIndicator != null) {
            Vector3 touchPos = Input.mousePosition;
            if (Application.isEditor == false && Input.touchCount > 1) {
                touchPos = Input.GetTouch(0).position;
            }
            touchPos.y += 75f;
            m_swipeIndicator.position = uiCam.ScreenToWorldPoint(touchPos);
            Vector3 adjustTouchPos = m_swipeIndicator.localPosition;
            adjustTouchPos.z = 0;
            m_swipeIndicator.localPosition = adjustTouchPos;
        }
    }

    // Update is called once per frame
    void Update() { 
        // The play panel follows the run state only when no delayed play is pending.
        PlayTriggerCheck();
        if (playTriggerTimer <= 0) {
            behaviourPlayPanel.SetActive(m_behavior_is_running);
        }
        
        if (calcTimeSinceListDrag) {
            timeSinceLastDrag += Time.deltaTime;
           
            if (timeSinceLastDrag >= maxTime) {
                timeSinceLastDrag = maxTime;
                calcTimeSinceListDrag = false;
            }
        }

        // Starts the node at m_currentIndex once. Its else-linked node starts alongside it, unless
        // the combo warning is showing.
        if (m_behavior_is_running) {
            if (!m_somethingIsRunning) {
                BehaviorNode bn = BuildAreaObjects[m_currentIndex].GetComponent<BehaviorNode>();
                RunBehaviorNode(bn);
                if (bn.elseNode != null && bn.elseNode.linkedNode != null && !m_comboWarning.warningShowing) {
                    RunBehaviorNode(bn.elseNode.linkedNode, true);
                }
            }
        } else {
            // While stopped: counters started in the last run are reset, and on mouse release a
            // swipe longer than 20 pixels cuts the swiped arrow's connection.
            if (m_resetCounters) {
                stopAllCounters();
            }
            if (Input.GetMouseButtonDown(0)) {
                
            } else if (Input.GetMouseButtonUp(0)) {
                if (swipedArrow != null && m_swipeModeActive && Vector3.Distance(m_touchStartLocation, Input.mousePosition) > 20f) {
                    BehaviorNode bn = null;
                    bn = swipedArrow.connectedNode;
                    if (bn != null) {
                        // After the cut, the former target may have lost its only live parent, so
                        // its orphan status is re-checked. A cut else arrow stays active as long
                        // as its start node still has an ElseNode.
                        swipedArrow.startNode.RemoveNode(swipedArrow);
                        DetermineNodeOrphan(bn);
                        cutSFX.Play();
                        if (swipedArrow.isElse) {
                            ElseNode isElseNode = swipedArrow.startNode.GetComponent<BehaviorNode>().elseNode;
                            if (isElseNode != null) {
                                swipedArrow.elseActive = true;
                            }else {
                                swipedArrow.elseActive = false;
                            }
                        }
                    }
                    m_modified = true;
                    DeterminePlayButtonActive();
                }
                swipedArrow = null;
                swipeModeActive = false;
            }
        }
    }

    /// <summary>
    /// Adds a running marker to the current node and dispatches by type. A valid combo sets AND or
    /// OR and runs both children recursively: the first child fills slot one, the second fills slot
    /// two, and the combo itself then finds both slots taken and is not stored. An invalid combo
    /// only shows the warning. A null node advances.
    /// </summary>
    void RunBehaviorNode(BehaviorNode behaviorNode, bool isElseNode = false) {
        if (behaviorNode != null) {
            CreateRunComponentOBj(m_currentIndex);
            m_somethingIsRunning = true;

            switch (behaviorNode.NodeType) {
                case BehaviorNodeTypes.BehaviorNodeType.Anim:
                case BehaviorNodeTypes.BehaviorNodeType.FileAudio:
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
                case BehaviorNodeTypes.BehaviorNodeType.ServoLED:
                    CreateLedServo cls = behaviorNode.GetComponent<CreateLedServo>();
                    if (cls.lightType == BBLightEditor.LightType.Servos) {
                        RunServoLED(behaviorNode);
                    } else if (cls.lightType == BBLightEditor.LightType.Eyes) {
                        RunEyeLight(behaviorNode);
                    } else if (cls.lightType == BBLightEditor.LightType.Meccabrain) {
                        RunMeccabrain(behaviorNode);
                    } else {
                        RunServoLED(behaviorNode);
                    }
                    break;
                case BehaviorNodeTypes.BehaviorNodeType.OutputText:
                    RunTextDisplay(behaviorNode);
                    break;
                case BehaviorNodeTypes.BehaviorNodeType.TimeOfDay:
                    RunTimeOfDay(behaviorNode);
                    break;
                case BehaviorNodeTypes.BehaviorNodeType.ComboNode:
                    ComboNode combo = behaviorNode.GetComponent<ComboNode>();
                    if (combo.isInvalid) {
                        m_comboWarning.ShowWarning(true, combo.invalidLocation);
                    }else {
                        m_logicAND = combo.logic == ComboNode.LogicOperator.AND;
                        RunBehaviorNode(combo.firstNode);
                        RunBehaviorNode(combo.secondNode);
                    }
                    break;
                default:
                    Debug.LogError("Unhandled BehaviorNode: " + behaviorNode.NodeTypeString() + "(" + behaviorNode.NodeType + ")");
                    SkipToNext();
                    break;
            }
            // A slot is filled only after dispatch, and only into the first empty slot; else nodes
            // always go into m_elseNode.
            if (isElseNode) {
                m_elseNode = behaviorNode;
            }else if (m_checkNodeOne == null) {
                m_checkNodeOne = behaviorNode;
            } else if (m_checkNodeTwo == null) {
                m_checkNodeTwo = behaviorNode;
            }
        } else {
            SkipToNext();
        }
    }

    /// <summary>
    /// Brain and eye lights run as ServoLED nodes, so for those two types the slots are matched by
    /// lightType. For other types, checkIndex 0 clears whichever slot holds that type, and 1 or 2
    /// clears only that slot.
    /// </summary>
    void EndCheckByType(int checkIndex, BehaviorNodeTypes.BehaviorNodeType bnt) {
        if (bnt == BehaviorNodeTypes.BehaviorNodeType.Meccabrain) {
            if (m_checkNodeOne != null && m_checkNodeOne.NodeType == BehaviorNodeTypes.BehaviorNodeType.ServoLED &&
                m_checkNodeOne.GetComponent<CreateLedServo>().lightType == BBLightEditor.LightType.Meccabrain) {
                m_checkNodeOne = null;
            }
            if (m_checkNodeTwo != null && m_checkNodeTwo.NodeType == BehaviorNodeTypes.BehaviorNodeType.ServoLED &&
                m_checkNodeTwo.GetComponent<CreateLedServo>().lightType == BBLightEditor.LightType.Meccabrain) {
                m_checkNodeTwo = null;
            }
        }else if (bnt == BehaviorNodeTypes.BehaviorNodeType.EyeLight) {
            if (m_checkNodeOne != null && m_checkNodeOne.NodeType == BehaviorNodeTypes.BehaviorNodeType.ServoLED &&
                m_checkNodeOne.GetComponent<CreateLedServo>().lightType == BBLightEditor.LightType.Eyes) {
                m_checkNodeOne = null;
            }
            if (m_checkNodeTwo != null && m_checkNodeTwo.NodeType == BehaviorNodeTypes.BehaviorNodeType.ServoLED &&
                m_checkNodeTwo.GetComponent<CreateLedServo>().lightType == BBLightEditor.LightType.Eyes) {
                m_checkNodeTwo = null;
            }
        }else {
            if (checkIndex == 0) {
                if (m_checkNodeOne != null && m_checkNodeOne.NodeType == bnt) {
                    print("node 1 done");
                    m_checkNodeOne = null;
                } 
                if (m_checkNodeTwo != null && m_checkNodeTwo.NodeType == bnt) {
                    print("node 2 done");
                    m_checkNodeTwo = null;
                }
            } 
            
            if (checkIndex == 1) {
                if (m_checkNodeOne != null && m_checkNodeOne.NodeType == bnt) {
                    m_checkNodeOne = null;
                }
            }
                
            if (checkIndex == 2) {
                if (m_checkNodeTwo != null && m_checkNodeTwo.NodeType == bnt) {
                    m_checkNodeTwo = null;
                }
            }
        }
    }

    /// <summary>
    /// True only when slot 1 or 2 holds a node of that type; any other index gives false.
    /// </summary>
    bool CheckIsType(int checkIndex, BehaviorNodeTypes.BehaviorNodeType bnt) {
        if (checkIndex == 1) {
            if (m_checkNodeOne != null && m_checkNodeOne.NodeType == bnt) {
                return true;
            }
        }
            
        if (checkIndex == 2) {
            if (m_checkNodeTwo != null && m_checkNodeTwo.NodeType == bnt) {
                return true;
            }
        } 

        return false;
    }

    bool ElseIsType(BehaviorNodeTypes.BehaviorNodeType bnt) {
        if (m_elseNode == null) {
            return false;
        }
        return m_elseNode.NodeType == bnt;
    }

    /// <summary>
    /// Plays a file node by its file type. An animation needs a robot-compatible file, and offline
    /// it hides the feet and brings the robot camera forward. Its saved sound is copied into
    /// TimelineManager.samples, and Array.Copy throws if the sound is longer than that buffer. A
    /// LIM node's filePath holds its number as integer text. On a device the LIM info is requested
    /// from BLE and arrives later; in the editor a 5 s LIM is faked.
    /// </summary>
    void RunBehaviorAnim(BehaviorNode node) {
        fileObjectInformation foInfo = node.GetComponent<fileObjectInformation>();
        print("file type: " + foInfo.MyInfoFile.WhatTypeOfFileAreYou);
        switch (foInfo.MyInfoFile.WhatTypeOfFileAreYou) {
            case fileObjectInformation.TypeOfFile.Anim:
                timeLine.ClearAnimation();
                AnimationData myData = FileHelper.instance.ReadAnimation(foInfo.MyInfoFile.filePath);
                print("data? " + myData + " :");
				if ( myData != null ) {
                    bool compatible = AnimationData.isCompatible( timeLine.SC.BLE, myData );
                    if ( !compatible ) {
                        alertDialog.ShowMessage( I2.Loc.LocalizationManager.GetTermTranslation("ALERT_INCOMPATIBLEROBOT"), PageManagerSingleton.Instance.RootCanvas, false, (bool newResult)=>{
                        }, null, true);
                        
                        stopThePlayback();
                        playBtn.Stop();
                        return;
                    }
                    m_BBAnimPlay = true;
                    m_robotIndex = timeLine.SC.BLE.robotType - 1;
					if ( timeLine.SC.BLE.IsDrone() ) {
						AnimationBuilderPage.instance.ActivateMode(ModeSelector.MODE.SLIDERS);
					} else if ( isOffline ) {
                        m_robotFeet[ m_robotIndex ].SetActive( false );
                        Camera robotCamera = GetRobotCamera();
                        lastCameraDepth = robotCamera.depth;
                        robotCamera.depth = 6;
                    }

                    timeLine.SetAnimationData(foInfo.MyInfoFile.FileName, myData);

                    if (FileHelper.instance.SoundFileExists(foInfo.MyInfoFile.FileName)) {
                        float[] samps = FileHelper.instance.ReadSavedSound(foInfo.MyInfoFile.FileName);
                        System.Array.Copy(samps, 0, TimelineManager.samples, 0, samps.Length);
                        timeLine.Audio = true;
                    }
                    timeLine.PlayPause(true);
                    timeLine.playPause.Play();

                    InvokeRepeating("AnimationState", 0f, m_crInterval);
                } else {
                    Debug.Log(("No animation file exists: " + foInfo.MyInfoFile.filePath));
                    // A missing file asks the user what to do: OK skips to the next node and
                    // CANCEL stops. The placeholders are filled with localized button names and
                    // the node's title.
                    alertDialog.ShowMessage("Error! Saved Animation '{ANIM_NAME}' no longer exists! {OK} to keep playing or {CANCEL} to stop.", (bool result) => {
                        if (result) {
                            SkipToNext();
                        }else {
                            stopThePlayback();
                            playBtn.Stop();
                        }
                    }, (string s)=> {
                        s = s.Replace("{OK}", I2.Loc.LocalizationManager.GetTermTranslation("BTN_OK"));
                        s = s.Replace("{CANCEL}", I2.Loc.LocalizationManager.GetTermTranslation("BTN_CANCEL"));
                        return s.Replace("{ANIM_NAME}", foInfo.MyInfoFile.title.text);
                    }, false);
                }
                break;
            case fileObjectInformation.TypeOfFile.Audio:
                timeLine.ClearAnimation();
                if (FileHelper.instance.SoundFileExists(foInfo.MyInfoFile.FileName)) {
                    float[] samps = FileHelper.instance.ReadSavedSound(foInfo.MyInfoFile.FileName);
                    timeLine.AudioAddToTimeline(samps);
                }
                timeLine.PlayPause(true);
                timeLine.playPause.Play();

                InvokeRepeating("AnimationState", 0f, m_crInterval);
                break;
            case fileObjectInformation.TypeOfFile.LIM:
                byte limIndex = (byte)(System.Convert.ToInt32(foInfo.MyInfoFile.filePath));
                print("lim? " + limIndex + " :");
                if (!Application.isEditor) {
                    timeLine.SC.BLE.getLIMInfoCallback = GetLIMInfoCallback;
                    timeLine.SC.BLE.getLIMInfo(limIndex);
                } else {
                    GetLIMInfoCallback(limIndex, 5f, "TestLIM");
                }
                break;
            case fileObjectInformation.TypeOfFile.Behavior:
                Debug.LogError("Implement nested behiavior playback");
                SkipToNext();
                break;
        }
    }

    /// <summary>
    /// Starts servo polling after 1 s. Only one poll exists even when two servo slots run.
    /// </summary>
    void RunTriggerServo(BehaviorNode node) {
        if (!IsInvoking("CheckServoTrigger")) {
            InvokeRepeating("CheckServoTrigger", 1f, m_crInterval);
        }
    }

    void RunOutputServo(BehaviorNode node) {
        m_servoOn = true;
        OutputServo os = node.GetComponent<OutputServo>();
        OutputServoTurnOn(os.angle, timeLine.currentFrame, os.servoAddress.module, os.servoAddress.slot, os.speed );
        if ( !IsInvoking("OutputServoState") ) {
            InvokeRepeating("OutputServoState", 0.1f, 0.1f);
        }
    }
                
    /// <summary>
    /// Starts every motor at once and schedules the completion poll after the longest duration. For
    /// example, with durations 2 and 3.5, the step ends at 3.5 s.
    /// </summary>
    void RunOutputMotor(BehaviorNode node) {
        m_motorsOn = true;
        OutputMotor ot = node.GetComponent<OutputMotor>();
        float longest = 0;
        foreach(OutputMotor.Motor motor in ot.Motors) {
            OutputMotorExecute(motor.Direction, timeLine.currentFrame, motor.ComponentAddress.module, motor.ComponentAddress.slot, motor.Speed );
            if (motor.durationInSeconds > longest) {
                longest = motor.durationInSeconds;
            }
            print("motor output " + motor.ComponentAddress);
        }
        if (!IsInvoking("OutputMotorsState")) {
            InvokeRepeating("OutputMotorsState", longest, m_crInterval);
        }
    }

    /// <summary>
    /// A trigger with no button selected advances immediately.
    /// </summary>
    void RunMeccabrainTrigger(BehaviorNode node) {
        TriggerMeccaBrain mb = node.GetComponent<TriggerMeccaBrain>();
        if (mb.BlueBtn || mb.GreenBtn || mb.RedBtn || mb.YellowBtn) {
            if (!IsInvoking("CheckMeccaBrainTrigger")) {
                humanoidMode.LightsModeToggle(true);

                meccaBrainFlashTime = Time.time;

                timeLine.SC.BLE.OnMeccaBrainButtonsChanged = CheckMeccaBrainButtonDown;
                InvokeRepeating("CheckMeccaBrainTrigger", 0f, 0.05f);
            }
        } else {
            SkipToNext();
        }
    }

    /// <summary>
    /// Adds the node's word to the detection list. The handler and microphone start only with the
    /// first voice node, so two voice slots share a single subscription.
    /// </summary>
    void RunVoiceTrigger(BehaviorNode node) {
        TriggerVoice vt = node.GetComponent<TriggerVoice>();
		if (vt.details != null) {
            print("start trigger checking : " + vt.details.Label);
            WordDetection word = GameObject.Find("WordDetection").GetComponent<WordDetection>();
            word.Words.Add(vt.details);
            if (!IsInvoking("CheckVoiceTrigger")) {
                word.WordDetectedEvent += WordDetectedHandler;

                SpectrumMicrophone microphone = GameObject.Find("SpectrumMicrophone").GetComponent<SpectrumMicrophone>();
                microphone.StartPassiveRecognition();
                InvokeRepeating("CheckVoiceTrigger", 0f, 0.05f);
            }
        } else {
            SkipToNext();
        }
    }

    void RunMeccabrain(BehaviorNode node) {
        humanoidMode.LightsModeToggle(true);

        m_meccabrainOn = true;
        CreateLedServo cls = node.GetComponent<CreateLedServo>();

        ShowMeccaBrainLeds(cls.BlueBtn, cls.RedBtn, cls.GreenBtn, cls.YellowBtn);
        if (!IsInvoking("MeccabrainState")) {
            print("runnign meccabrain");
            InvokeRepeating("MeccabrainState", 2f, m_crInterval);
        }
    }

    void RunButtonTrigger(BehaviorNode node) {
        TriggerButton tb = node.GetComponent<TriggerButton>();
        if (tb != null) {
            StartButtonTrigger(tb);
        } else {
            SkipToNext();
        }
    }

    void RunTextDisplay(BehaviorNode node) {
        TextNode tNode = node.GetComponent<TextNode>();
        if (tNode != null) {
            StartTextDisplay(tNode);
        } else {
            SkipToNext();
        }
    }

    /// <summary>
    /// Feeds the node to the shared time-of-day popup and starts its poll from the first frame.
    /// </summary>
    void RunTimeOfDay(BehaviorNode node) {
        SetupTimeOfDayPopup(node as CreateTimeOfDayEditor, node.isElse);
        if (!IsInvoking("TimeOfDayState")) {
            InvokeRepeating("TimeOfDayState", 0f, m_crInterval);
        }
    }

    /// <summary>
    /// Resets the timer and starts the one-second countdown. A timer of 0 seconds or less starts
    /// after 0.1 s instead.
    /// </summary>
    void RunTimer(BehaviorNode node) {
        GameObject go = node.gameObject;
        CreateTimerEditor cte = go.GetComponent<CreateTimerEditor>();
        cte.TimerReset();

        if ( cte.TimerSeconds > 0 ) {
            cte.IsCounting = true;
            if ( !IsInvoking( "UpdateTimer" ) ) {
                InvokeRepeating ( "UpdateTimer", 1f, 1f );
            }
        } else {
            cte.IsCounting = true;
            if ( !IsInvoking( "UpdateTimer" ) ) {
                InvokeRepeating( "UpdateTimer", 0.1f, 0f );
            }
        }
    }

    /// <summary>
    /// A counter is added to the reset list and reset only when it is not already counting, so
    /// returning to it in a loop keeps its current count.
    /// </summary>
    void RunCounter(BehaviorNode node) {
        GameObject go = node.gameObject;
        CreateCounter cc = go.GetComponentInChildren<CreateCounter>();
        if (!cc.IsCounting) {
            m_counters.Add(cc);
            cc.CounterReset();
            m_resetCounters = true;
        }
        cc.isCounting = true;
        if (!IsInvoking("CounterState")) {
            InvokeRepeating("CounterState", 1f, 1f);
        }
    }

    /// <summary>
    /// The fade duration is rounded up and masked to 0–7 seconds; for example 2.3 gives 3 and 9
    /// gives 1. It is used both for the eye color fade and as the delay before the first completion
    /// poll.
    /// </summary>
    void RunEyeLight(BehaviorNode node) {
        m_eyeLightOn = true;
        humanoidMode.LightsModeToggle(true);
        
        CreateLedServo cls = node.GetComponent<CreateLedServo>();

        int duration = (Mathf.CeilToInt(cls.fadeValue)) & 7;

        timeLine.SC.setColor( 1, cls.wheelImageColor, duration);
        if (!IsInvoking("eyeLightState")) {
            InvokeRepeating("eyeLightState", duration, m_crInterval);
        }
    }

    /// <summary>
    /// Keys of servoColors are address strings, each parsed into a module and slot before its color
    /// is applied.
    /// </summary>
    void RunServoLED(BehaviorNode node) {
        m_ledServoOn = true;
        humanoidMode.LightsModeToggle(true);

        CreateLedServo cls = node.GetComponent<CreateLedServo>();

        foreach(KeyValuePair<string, Color> kvp in cls.servoColors) {
            ComponentAddress ca = CreateLedServo.ComponentAddressFromString( kvp.Key );
            turnOnLedServo(kvp.Value, timeLine.currentFrame, ca.module, ca.slot);
        }
        
        if (!IsInvoking("LedServoState")) {
            InvokeRepeating("LedServoState", 2f, m_crInterval);
        }
    }

    /// <summary>
    /// Entering delete mode drops any icon being dragged. Every node in the build area is told the
    /// new mode.
    /// </summary>
    public void DeleteMode(bool on) {
        m_deleteMode = on;
        if (m_deleteMode) {
            if (draggingSomething && DragMe.m_DraggingIcon != null) {
                DragMe drag = DragMe.m_DraggingIcon.GetComponent<DragMe>();
                if (drag) {
                    DragMe.cleanUp(drag);
                }
            }
        }
        for (int i = 0; i < BuildAreaObjects.Count; i++) {
            BehaviorNode bn = BuildAreaObjects[i].GetComponent<BehaviorNode>();
            if (bn != null) {
                bn.DeleteMode(m_deleteMode);
            }
        }
    }

    /// <summary>
    /// Swaps the two nodes' positions and their entries in BuildAreaObjects. The outgoing
    /// connections of both nodes, and every connection pointing at them, are removed rather than
    /// swapped, so the user has to reconnect them.
    /// </summary>
    public void swapComponents(GameObject draggedOBJ, GameObject Target) {
        print("Swapping now " + draggedOBJ + " : " + Target);
        Vector3 aPos = draggedOBJ.transform.localPosition;
        draggedOBJ.transform.localPosition = Target.transform.localPosition;
        Target.transform.localPosition = aPos;
        m_modified = true;

        checkConection cC = draggedOBJ.GetComponent<checkConection>();
        ConnectionPoint dP = cC.chosenConnection;
        BehaviorNode dragNode = draggedOBJ.GetComponent<BehaviorNode>();
        checkConection dragPreviousC = null;
        BehaviorNode dragPreviousNode = cC.objectConnected;

        checkConection tarC = Target.GetComponent<checkConection>();
        ConnectionPoint tP = tarC.chosenConnection;
        BehaviorNode tarNode = Target.GetComponent<BehaviorNode>();
        checkConection tarPreviousC = null;
        BehaviorNode tarPreviousNode = tarC.objectConnected;

        for (int i = 0; i < BuildAreaObjects.Count; i++) {
            checkConection iChecker = BuildAreaObjects[i].GetComponent<checkConection>();
            if (iChecker.objectConnected == dragNode) {
                dragPreviousC = iChecker;
            }else if (iChecker.objectConnected == tarNode) {
                tarPreviousC = iChecker;
            }
        }

        cC.DestroyConnections();
        tarC.DestroyConnections();

        if (dragPreviousC != null) {
            ConnectionPoint cPoint = dragPreviousC.chosenConnection;
            dragPreviousC.RemoveNode(dragNode);
        }

        if (tarPreviousC != null) {
            ConnectionPoint cPoint = tarPreviousC.chosenConnection;
            tarPreviousC.RemoveNode(tarNode);
        }

        int draggedIndex = BuildAreaObjects.IndexOf(draggedOBJ.GetComponent<RectTransform>());
        int targetIndex = BuildAreaObjects.IndexOf(Target.GetComponent<RectTransform>());
        BuildAreaObjects[draggedIndex] = Target.GetComponent<RectTransform>();
        BuildAreaObjects[targetIndex] = draggedOBJ.GetComponent<RectTransform>();

        RefreshArrows();
    }

    /// <summary>
    /// Moves the node on the grid, re-paths every arrow, and then reconnects each of its outgoing
    /// arrows so their paths match the new spot.
    /// </summary>
    public void MoveComponent(GameObject movingNode, Vector3 newPosition) {
        m_modified = true;
        BehaviorNode bn = movingNode.GetComponent<BehaviorNode>();
        
        if (bn != null) {
            bn.UnholdNode();
            buildArea.MoveObject(bn.GetComponent<RectTransform>(), newPosition);
        }
        
        RefreshArrows(true);

        checkConection cc = movingNode.GetComponent<checkConection>();
        for (int i = 0; i < cc.conPoints.Length; i++) {
            ArrowHelper arrow = cc.conPoints[i].outArrow;
            if(arrow != null && arrow.connectedNode != null) {
                BehaviorNode to = arrow.connectedNode;
                arrow.RemoveConnectedNode();
                SetNewConnection(arrow, to);   
            }
        }
    }

    /// <summary>
    /// Inserts an existing node onto arrow ah. Nothing happens when either end of the arrow is the
    /// node itself. The node takes the old target's position, and every other node at or below it
    /// (y within 5 units) moves one cell via AdjustCellPosition. The arrow is then rewired to the
    /// node, and the node to the old target.
    /// </summary>
    public void ConnectOldInMiddle(BehaviorNode bn, ArrowHelper ah) {
        if (bn == null || ah.startNode == null || ah.startNode.GetComponent<BehaviorNode>() == bn ||
            ah.connectedNode == null || ah.connectedNode.GetComponent<BehaviorNode>() == bn) {
            dragArrow = null;
            return;
        }
        m_modified = true;
        RectTransform thisRT = bn.GetComponent<RectTransform>();
        buildArea.RemoveGridLoc(thisRT);
        checkConection cs = ah.startNode;
        BehaviorNode sTo = ah.connectedNode;
        Vector3 connectedPos = sTo.GetComponent<RectTransform>().localPosition;
        thisRT.localPosition = connectedPos;

        for (int i = BuildAreaObjects.Count - 1; i >= 0; i--) { // starts at bottom, work on way up
            RectTransform compareTr = BuildAreaObjects[i];
            if (compareTr == bn.GetComponent<RectTransform>()) {
                continue;
            }
            if (compareTr != thisRT) {
                if (compareTr.localPosition.y <= connectedPos.y + 5f) { // There might be a one pixel rounding poblem down the road
                    buildArea.AdjustCellPosition(compareTr, 1, 0);
                }
            }
        }
        ah.startNode.RemoveNode(ah);
        buildArea.MoveObject(thisRT, thisRT.position);
        SetNewConnection(ah, bn);
        checkConection newC = bn.GetComponent<checkConection>();
        // A brain-button trigger uses its blue output if free, otherwise red, green or yellow,
        // turning on that button. Its arrow is then connected to the old target.
        if (bn.NodeType == BehaviorNodeTypes.BehaviorNodeType.MeccabrainTrigger) {
            TriggerMeccaBrain mt = bn.GetComponent<TriggerMeccaBrain>();
            ArrowHelper arrow = newC.conPoints[5].GetComponentInChildren<ArrowHelper>();
            if (arrow.connectedNode != null) {
                if (newC.conPoints[7].GetComponentInChildren<ArrowHelper>().connectedNode == null) {
                    arrow = newC.conPoints[7].GetComponentInChildren<ArrowHelper>();
                    newC.EnableArrow(7, true);
                    mt.RedBtn = true;
                } else if (newC.conPoints[4].GetComponentInChildren<ArrowHelper>().connectedNode == null) {
                    arrow = newC.conPoints[4].GetComponentInChildren<ArrowHelper>();
                    newC.EnableArrow(4, true);
                    mt.GreenBtn = true;
                } else if (newC.conPoints[6].GetComponentInChildren<ArrowHelper>().connectedNode == null) {
                    arrow = newC.conPoints[6].GetComponentInChildren<ArrowHelper>();
                    newC.EnableArrow(6, true);
                    mt.YellowBtn = true;
                }
            } else {
                newC.EnableArrow(5, true);
                mt.BlueBtn = true;
            }
            SetNewConnection(arrow, sTo);

        } else {
            SetNewConnection(newC.mainArrow, sTo);
        }

        dragArrow = null;
        // Re-paths every arrow into and out of the moved node, since their old paths led to its
        // previous cell.
        for (int j = 0; j < BuildAreaArrows.Count; j++) { // has to be able to handle multiple arrows to the same node
            if (BuildAreaArrows[j].connectedNode == bn) {
                BuildAreaArrows[j].RemoveConnectedNode();
                SetNewConnection(BuildAreaArrows[j], bn);
            }
        }

        for (int j = 0; j < BuildAreaArrows.Count; j++) { // has to be able to handle multiple arrows to the same node
            if(BuildAreaArrows[j].startNode == null) {
                continue;
            }
            if (BuildAreaArrows[j].startNode.GetComponent<BehaviorNode>() == bn) {
                BehaviorNode oConnect = BuildAreaArrows[j].connectedNode;
                if (oConnect != null) {
                    BuildAreaArrows[j].RemoveConnectedNode();
                    SetNewConnection(BuildAreaArrows[j], oConnect);
                }
            }
        }
        RefreshArrows(true);
    }

    /// <summary>
    /// Adds the running marker as a child of the node. A combo gets one marker per RunBehaviorNode
    /// call. DestroyRunComponentObj only removes children tagged RunComponent.
    /// </summary>
    void CreateRunComponentOBj(int index) {
        GameObject aComponent = Instantiate(CurrentComponent);
        aComponent.transform.SetParent(BuildAreaObjects[index].transform, false);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount and the indices stay stable
    /// during this loop.
    /// </summary>
    void DestroyRunComponentObj(int index) {
        for (int i = 0; i < BuildAreaObjects[index].transform.childCount; i++) {
            if (BuildAreaObjects[index].transform.GetChild(i).tag == "RunComponent") {
                Destroy(BuildAreaObjects[index].transform.GetChild(i).gameObject);
            }
        }
    }

	/// <summary>
	/// While an icon is dragged, the pointer being over the build area allows dropping it here.
	/// </summary>
	public void OnPointerEnter ( PointerEventData pEnter )
	{
		if (DragMe.m_DraggingIcon)
		{
			DragMe.canAddToBehaviour = true;
		}
	}

    /// <summary>
    /// In the editor, leaving always blocks the drop. On a device it is blocked unless a
    /// multi-touch gesture is in progress while an icon is dragged.
    /// </summary>
    public void OnPointerExit ( PointerEventData pExit )
	{
        if ( Application.isEditor ) {
            DragMe.canAddToBehaviour = false;
		} else {
            if ( Input.touchCount <= 1 || DragMe.m_DraggingIcon == null) {
                DragMe.canAddToBehaviour = false;
            }
        }
	}

    /// <summary>
    /// A click leaves delete mode and, while dragging, allows the drop.
    /// </summary>
    public void OnPointerClick(PointerEventData pExit) {
        if(m_deleteMode) {
            DeleteMode(false);
        }
        if(DragMe.m_DraggingIcon) {
            DragMe.canAddToBehaviour = true;
        }
    }

    /// <summary>
    /// Places the start object on the grid and appends it to BuildAreaObjects, which is index 0
    /// after CreateNewBehavior. It gets one black main arrow at index 2.
    /// </summary>
    public void createStartObject() {
        m_startGameObject = Instantiate(startObject);
        Image myImageDraw = m_startGameObject.GetComponentInChildren<Image>();
        myImageDraw.preserveAspect = true;
        
        RectTransform rctCurrent = m_startGameObject.GetComponent<RectTransform>();

        buildArea.AddObject(rctCurrent);
        BuildAreaObjects.Add(rctCurrent);
        AddArrowToNode(m_startGameObject.GetComponent<checkConection>(), Color.black);
    }
    
    /// <summary>
    /// Adds a centered grid layout of 20×20 cells with 160 units of top padding.
    /// </summary>
    void AddLayout(GameObject myObjectFather) {
        myObjectFather.AddComponent<GridLayoutGroup>();
        GridLayoutGroup aGridLayout = myObjectFather.GetComponent<GridLayoutGroup>();
        aGridLayout.cellSize = new Vector2(20, 20);
        aGridLayout.padding = new RectOffset(0, 0, 160, 0);
        aGridLayout.childAlignment = TextAnchor.MiddleCenter;

    }

    /// <summary>
    /// Creates the node's "parentPoint" child with its layout on first use, and returns it on every
    /// call.
    /// </summary>
    RectTransform createObjectToParent(GameObject root) {
        checkConection firstObject = root.GetComponent<checkConection>();
        if ( firstObject.parentPoint == null) { 
            GameObject newGO = new GameObject("parentPoint");
            firstObject.parentPoint = newGO;
            newGO.AddComponent<RectTransform>();
            RectTransform newObjectRect = newGO.GetComponent<RectTransform>();
            RectTransform myObjectRect = root.GetComponent<RectTransform>();
            newObjectRect.SetParent(myObjectRect.transform, false);
            AddLayout(newGO);
        }
                          
        return firstObject.parentPoint.GetComponent<RectTransform>();
    }

    /// <summary>
    /// When objectSeek is the last index, the node's connections are destroyed and false is
    /// returned. Otherwise the entry after it is looked up in the list.
    /// </summary>
    bool SomethingDownExist(int objectSeek) {
        if (BuildAreaObjects.Count == objectSeek + 1) {
            checkConection c = BuildAreaObjects[objectSeek].GetComponent<checkConection>();
            c.DestroyConnections();
            return false;
        } else {
            return BuildAreaObjects.Contains(BuildAreaObjects[objectSeek + 1]);
        }
    }
    
    /// <summary>
    /// Normal successor of the current node, or null when no node is running.
    /// </summary>
    BehaviorNode GetNextNode() {
        if (m_currentNode == null) {
            return null;
        }
        checkConection myChecker = m_currentNode.GetComponent<checkConection>();
        return myChecker.objectConnected;
    }

    /// <summary>
    /// Else successor of the current node, or null when no node is running.
    /// </summary>
    BehaviorNode GetNextElseNode() {
        if (m_currentNode == null) {
            return null;
        }
        checkConection myChecker = m_currentNode.GetComponent<checkConection>();
        return myChecker.elseConnected;
    }

    /// <summary>
    /// An else node is detached from its parent's ElseNode. A combo piece is removed from its
    /// combo. Any other node loses its else and every incoming connection, brain-trigger outputs
    /// included; its successor is detached and re-checked for orphan status. In all cases the grid
    /// cell is freed and the object destroyed. Delete mode ends once only the start object remains.
    /// </summary>
    public void deleteObject(GameObject myTarget) {
        m_modified = true;
        BehaviorNode bn = myTarget.GetComponent<BehaviorNode>();
        if (bn.isElse) {
            ElseNode eN = bn.transform.parent.GetComponent<ElseNode>();
            buildArea.RemoveElse(eN.parentNode);
            checkConection c = eN.parentNode.GetComponent<checkConection>();
            ArrowHelper ah = c.conPoints[1].GetComponentInChildren<ArrowHelper>();
            c.RemoveNode(ah);
            eN.EmptyLinkedNode();
            eN.Deactivate();
            ah.elseActive = false;
        } else if (bn.comboParent != null) {
            DeleteComboPiece(bn.comboParent, bn);
        } else {
            if (bn.elseNode != null && bn.elseNode.gameObject.activeSelf) {
                buildArea.RemoveElse(bn);
            }
            checkConection cO = null; // This is left outside the loop for meccabrain check
            for (int i = 0; i < BuildAreaObjects.Count; i++) { // loop over entire array for any arrows the target is in
                if (BuildAreaObjects[i] == null) continue;
                checkConection fL = BuildAreaObjects[i].GetComponent<checkConection>();
                if (fL.objectConnected == bn) { // cutting the target out of any point/arrows
                    cO = fL;
                    cO.RemoveNode(bn);
                }
                if (fL.elseConnected == bn) { // cutting the target out of any point/arrows
                    cO = fL;
                    cO.RemoveNode(bn);
                }
                if (fL.GetComponent<TriggerMeccaBrain>() != null) { // meccabrain check
                    int output = fL.GetNodeIndex(bn);
                    if (output > -1) {
                        cO = fL;
                        cO.RemoveNode(bn);
                    }
                }
            }

            BehaviorNode foot = myTarget.GetComponent<checkConection>().objectConnected; // keep track of target node foot
            if (foot != null) {
                myTarget.GetComponent<checkConection>().RemoveNode(foot);
                DetermineNodeOrphan(foot);
            }
        }
        RectTransform removeGridTarget = myTarget.GetComponent<RectTransform>(); // using removeGrid to free up the cell for others to use later
        Vector3 test = removeGridTarget.localPosition;

        buildArea.RemoveObject(removeGridTarget);
        BuildAreaObjects.Remove(removeGridTarget);
        Destroy( myTarget );

        RefreshArrows( false ); // pretty much called constantly to reassess arrows
        
        if (m_deleteMode == true && BuildAreaObjects.Count == 1) {
            DeleteMode(false);
        }
        DeterminePlayButtonActive();
    }

    /// <summary>
    /// Removes the piece from its combo and destroys it; the combo keeps its grid cell.
    /// </summary>
    void DeleteComboPiece(ComboNode cn, BehaviorNode bn) {
        m_modified = true;
        cn.RemoveNode(bn);
        Destroy(bn.gameObject);
    }
    
    /// <summary>
    /// Clears both static lists and the grid, resets timeline and zoom, and creates a fresh start
    /// object at index 0. The behavior is left unmodified, with play disabled.
    /// </summary>
    public void CreateNewBehavior() {
        m_modified = false;
        TimelineReset();

        playBtn.Interactable = false;
        BuildAreaObjects.Clear();
        BuildAreaArrows.Clear();
        buildArea.DestroyChildren();
        if (pinchZoom != null) {
            pinchZoom.ResetZoom();
        }
        createStartObject();
    }

    /// <summary>
    /// Index 2 is the main arrow. Only an orange arrow at index 1 is marked as an else arrow, both
    /// on the arrow and on its connection point.
    /// </summary>
    void AddArrowToNode(checkConection cConnect, Color lineColor, int index = 2) {
        GameObject newL = Instantiate(arrowLinePrefab);
        newL.transform.SetParent(buildArea.transform, false);
        ArrowHelper arrowHelper = newL.GetComponent<ArrowHelper>();
        if (lineColor == colorOrange && index == 1) {
            cConnect.conPoints[index].isElse = true;
            arrowHelper.isElse = true;
        }
        arrowHelper.SetStartNode(cConnect, index, lineColor);
        BuildAreaArrows.Add(arrowHelper);
    }

    void BuildArrowConnection(ConnectionPoint originPoint, checkConection lastConnect, BehaviorNode newNode, int startIndex = 2, int connectIndex = 0) {
        lastConnect.AddConnectionNode(originPoint, newNode, connectIndex, startIndex);
    }
    
    public void connectArrows() {
        print("connect arrows");
    }

    /// <summary>
    /// Wires the node just appended, which needs at least the start object plus one node. A
    /// brain-button trigger gets green 4, blue 5, yellow 6 and red 7, all hidden. Other nodes get a
    /// main arrow; non-output nodes also get an else arrow and, except time-of-day and counter, an
    /// ElseNode. The node above is linked to it if its main arrow is free and it is not a trigger.
    /// </summary>
    public void ConnectNewAtBottom() {
        if (BuildAreaObjects.Count >= 2) {
            BehaviorNode bRect = BuildAreaObjects[BuildAreaObjects.Count - 1].GetComponent<BehaviorNode>();
            checkConection cScript = bRect.GetComponent<checkConection>();
            checkConection lastNode = buildArea.GetNodeAbove(bRect);
            if (bRect.GetComponent<TriggerMeccaBrain>() != null) {
                AddArrowToNode(cScript, Color.green, 4);
                AddArrowToNode(cScript, Color.blue, 5);
                AddArrowToNode(cScript, Color.yellow, 6);
                AddArrowToNode(cScript, Color.red, 7);
                cScript.EnableArrow(4, false);
                cScript.EnableArrow(5, false);
                cScript.EnableArrow(6, false);
                cScript.EnableArrow(7, false);
            } else {
                AddArrowToNode(cScript, Color.black);
                if (!bRect.IsOutput) {
                    AddArrowToNode(cScript, colorOrange, 1);
                    if (bRect.NodeType != BehaviorNodeTypes.BehaviorNodeType.TimeOfDay &&
                        bRect.NodeType != BehaviorNodeTypes.BehaviorNodeType.Counter) {
                        bRect.elseNode = ElseNode.Factory();
                    }
                }
            }
            if (lastNode != null && lastNode.objectConnected == null &&
                lastNode.GetComponent<TriggerMeccaBrain>() == null) {
                SetNewConnection(lastNode.conPoints[2].GetComponentInChildren<ArrowHelper>(), bRect);
            }
        }
    }

    /// <summary>
    /// Inserts a newly added node onto arrow ah. It takes the old target's position and gets arrows
    /// as in ConnectNewAtBottom, except that a trigger starts with blue enabled. The loop begins at
    /// Count-2, skipping the new node in the last entry. The arrow is rewired to the new node, and
    /// the new node's blue or main output to the old target.
    /// </summary>
    public void ConnectNewInMiddle(BehaviorNode bn, ArrowHelper ah) {
        RectTransform thisRT = bn.GetComponent<RectTransform>();
        checkConection cs = ah.startNode;
        BehaviorNode sTo = ah.connectedNode;
        buildArea.RemoveGridLoc(thisRT);
        Vector3 connectedPos = sTo.GetComponent<RectTransform>().localPosition;
        thisRT.localPosition = connectedPos;
        checkConection newC = bn.GetComponent<checkConection>();
        if (bn.GetComponent<TriggerMeccaBrain>() != null) {
            AddArrowToNode(newC, Color.green, 4);
            AddArrowToNode(newC, Color.blue, 5);
            AddArrowToNode(newC, Color.yellow, 6);
            AddArrowToNode(newC, Color.red, 7);
            newC.EnableArrow(4, false);
            newC.EnableArrow(5, true);
            newC.EnableArrow(6, false);
            newC.EnableArrow(7, false);
            bn.GetComponent<TriggerMeccaBrain>().BlueBtn = true;
        } else {
            AddArrowToNode(newC, Color.black);
            if (!bn.IsOutput) {
                AddArrowToNode(newC, colorOrange, 1);
                if (bn.NodeType != BehaviorNodeTypes.BehaviorNodeType.TimeOfDay &&
                    bn.NodeType != BehaviorNodeTypes.BehaviorNodeType.Counter) {
                    bn.elseNode = ElseNode.Factory();
                }
            }
        }

        for (int i = BuildAreaObjects.Count - 2; i >= 0; i--) {
            
            RectTransform compareTr = BuildAreaObjects[i];

            if (compareTr != thisRT) {
                if (compareTr.localPosition.y <= thisRT.localPosition.y + 5f) { // There might be a one pixel rounding poblem down the road
                    buildArea.AdjustCellPosition(compareTr, 1, 0);
                }
            }
        }
        ah.startNode.RemoveNode(ah);
        buildArea.MoveObject(thisRT, thisRT.position);
        SetNewConnection(ah, bn);
        if (bn.GetComponent<TriggerMeccaBrain>() != null) {
            checkConection cN = bn.GetComponent<checkConection>();
            SetNewConnection(cN.conPoints[5].GetComponentInChildren<ArrowHelper>(), sTo);
        } else {
            checkConection cN = bn.GetComponent<checkConection>();
            SetNewConnection(cN.conPoints[2].GetComponentInChildren<ArrowHelper>(), sTo);
        }

        RefreshArrows(true);
    }

    /// <summary>
    /// Resolves m_savedNode, the file node waiting for a file choice. With an empty FileName, the
    /// node is removed from its combo or deleted. Otherwise it is inserted onto the pending drag
    /// arrow, if there is one. Both the saved node and the arrow are then cleared.
    /// </summary>
    public void TriggerLoadClose() {
        tempLockDown = false;
        if (m_savedNode != null) {
            fileObjectInformation foi = m_savedNode.GetComponent<fileObjectInformation>();
            if (foi != null) {
                if (foi.MyInfoFile.FileName == string.Empty) {
                    if (m_savedNode.comboParent != null) {
                        m_savedNode.comboParent.RemoveNode(m_savedNode);
                        Destroy(m_savedNode.gameObject);
                    } else {
                        deleteObject(m_savedNode.gameObject);
                    }
                } else {

                    if (dragArrow != null) {
                        ConnectNewInMiddle(m_savedNode, dragArrow);
                    }
                }
            }
            m_savedNode = null;
            dragArrow = null;
        }
    }

    BehaviorNode m_savedNode;
    /// <summary>
    /// Points arrow ah at bn and routes its path. A node never connects to itself. For an else
    /// arrow (not from time-of-day or counter), the grid cell to the right is cleared and the route
    /// starts at the ElseNode's connection. A null path leaves the arrow unconnected. Redrawing
    /// with a rebuild only when wasDropped stops RefreshArrows(true) from recursing back in here.
    /// </summary>
    public void SetNewConnection(ArrowHelper ah, BehaviorNode bn, bool wasDropped = false) {

        if (bn == ah.startNode.GetComponent<BehaviorNode>()) {
            return; // Can't connect to yourself.
        }

        if (wasDropped) {
            m_modified = true;
        }
        ConnectionPoint cPoint = ah.defaultPoint;
        ah.RemoveConnectedNode();
        int depth = 0;

        int startIndex = 0;

        bool elseShowing = false;
        bool elseWasShowing = false;
        checkConection arrowStart = ah.startNode;

        if (ah.isElse && arrowStart.gameObject.GetComponent<CreateTimeOfDayEditor>() == null &&
            arrowStart.gameObject.GetComponent<CreateCounter>() == null) {
            Vector2 addElseGrid = buildArea.GetGridFromPosition(arrowStart.transform.localPosition);
            addElseGrid.x += 1;

            buildArea.PushAsideSpace(addElseGrid);
            elseShowing = true;
            elseWasShowing = true;
            arrowStart = ah.startNode.GetComponent<BehaviorNode>().elseNode.connection;
        }

        List<Vector3> thePath = buildArea.GetArrowPath(arrowStart, bn.GetComponent<checkConection>(), ref depth, ref startIndex);
        if (thePath != null) {
            // arrowStart now refers to the ElseNode's connection. On success the ElseNode is
            // shown, with an extra segment from the start node's point 1 to the ElseNode's point
            // 3.
            if (ah.isElse && arrowStart.gameObject.GetComponent<CreateTimeOfDayEditor>() == null &&
                arrowStart.gameObject.GetComponent<CreateCounter>() == null) {
                ElseNode eN = ah.startNode.GetComponent<BehaviorNode>().elseNode;
                eN.Activate();
                List<Vector3> eNPath = new List<Vector3>();
                eNPath.Add(ah.startNode.conPoints[1].position);
                eNPath.Add(eN.conPoints[3].position);
                ah.SetExtraPath(eNPath);
                buildArea.AddElse(eN);
            }

            arrowStart.AddConnectionNode(cPoint, bn, depth, startIndex, thePath);
            DetermineNodeOrphan(bn);
        }

        DeterminePlayButtonActive();

        if(elseShowing) {
            RefreshArrows(elseWasShowing && wasDropped);
        }
    }

    /// <summary>
    /// Frees bn so it can become an else. An existing else is unlinked from its ElseNode, and a
    /// combo piece leaves its combo. Any other node loses all incoming and outgoing connections and
    /// its else, leaves the list and the grid, and has its else and main arrows hidden.
    /// </summary>
    public void ReadyForElse(BehaviorNode bn) {
        m_modified = true;
        if (bn.isElse) {
            RectTransform elseParent = bn.GetComponent<RectTransform>().parent as RectTransform;
            if (elseParent != null) {
                ElseNode elseNode = elseParent.GetComponent<ElseNode>();
                if (elseNode != null) {
                    elseNode.EmptyLinkedNode();
                }
            }
            return;
        }else if (bn.isPartOfCombo) {
            ComboNode comb = bn.comboParent;
            comb.RemoveNode(bn);
            return;
        }else {
            checkConection removeA = null;
            for (int i = 0; i < BuildAreaObjects.Count; i++) {
                checkConection fL = BuildAreaObjects[i].GetComponent<checkConection>();
                if (fL.objectConnected == bn) {     // cutting the target out of any point/arrows
                    removeA = fL;
                    removeA.RemoveNode(bn);
                }
                if (fL.elseConnected == bn) {     // cutting the target out of any point/arrows
                    removeA = fL;
                    removeA.RemoveNode(bn);
                }
                if (fL.GetComponent<TriggerMeccaBrain>() != null) {     // meccabrain check
                    int output = fL.GetNodeIndex(bn);
                    if (output > -1) {
                        removeA = fL;
                        removeA.RemoveNode(bn);
                    }
                }
            }
            checkConection rO = bn.GetComponent<checkConection>();
            if (rO.objectConnected != null) { // keep track of target
                rO.RemoveNode(rO.objectConnected);
            }
            if (rO.elseConnected != null) { // keep track of target
                rO.RemoveNode(rO.elseConnected);
            }
            if (bn.elseNode != null) {
                buildArea.RemoveElse(bn);
                bn.elseNode.EmptyLinkedNode();
                bn.elseNode.Deactivate();
                rO.elseArrow.elseActive = false;
            }
            BuildAreaObjects.Remove(bn.GetComponent<RectTransform>());
            buildArea.RemoveObject(bn.GetComponent<RectTransform>()); // using removeGrid to free up the cell for others to use later

            rO.EnableArrow(1, false);
            rO.EnableArrow(2, false);
        }
        DeterminePlayButtonActive();
        RefreshArrows(false);
    }

    /// <summary>
    /// Frees bn for a combo. Incoming connections are always cut first. An else node is then
    /// unlinked and stops being an else. Any other node loses its outgoing links and else, leaves
    /// the list and the grid, and has arrows 1 and 2 hidden.
    /// </summary>
    public void ReadyForCombo(BehaviorNode bn) {
        m_modified = true;
        checkConection removeA = null;
        for (int i = 0; i < BuildAreaObjects.Count; i++) {
            checkConection fL = BuildAreaObjects[i].GetComponent<checkConection>();
            if (fL.objectConnected == bn) {     // cutting the target out of any point/arrows
                removeA = fL;
                removeA.RemoveNode(bn);
            }
            if (fL.elseConnected == bn) {     // cutting the target out of any point/arrows
                removeA = fL;
                removeA.RemoveNode(bn);
            }
            if (fL.GetComponent<TriggerMeccaBrain>() != null) {     // meccabrain check
                int output = fL.GetNodeIndex(bn);
                if (output > -1) {
                    removeA = fL;
                    removeA.RemoveNode(bn);
                }
            }
        }

        if (bn.isElse) {
            RectTransform elseParent = bn.GetComponent<RectTransform>().parent as RectTransform;
            if (elseParent != null) {
                ElseNode elseNode = elseParent.GetComponent<ElseNode>();
                if (elseNode != null) {
                    elseNode.EmptyLinkedNode();
                }
            }
            bn.isElse = false;
        } else {
            checkConection rO = bn.GetComponent<checkConection>();
            if (rO.objectConnected != null) { // keep track of target
                rO.RemoveNode(rO.objectConnected);
            }
            if (rO.elseConnected != null) { // keep track of target
                rO.RemoveNode(rO.elseConnected);
            }
            if (bn.elseNode != null) {
                buildArea.RemoveElse(bn);
                bn.elseNode.EmptyLinkedNode();
                bn.elseNode.Deactivate();
                rO.elseArrow.elseActive = false;
            }
            BuildAreaObjects.Remove(bn.GetComponent<RectTransform>());
            buildArea.RemoveObject(bn.GetComponent<RectTransform>()); // using removeGrid to free up the cell for others to use later

            rO.EnableArrow(1, false);
            rO.EnableArrow(2, false);
        }
        RefreshArrows(false);
    }

    /// <summary>
    /// With rebuild, every connected arrow is reconnected to re-path it, and empty active else
    /// arrows are redrawn. Without rebuild, lines are only redrawn. In both cases destroyed arrows
    /// are removed, with the index stepped back so that no entry is skipped.
    /// </summary>
    public void RefreshArrows(bool rebuild = false) {
        if (rebuild) {
            for (int j = 0; j < BuildAreaArrows.Count; j++) { // has to be able to handle multiple arrows to the same node
                if (BuildAreaArrows[j] == null) {
                    BuildAreaArrows.RemoveAt(j);
                    j--;
                } else {
                    BehaviorNode oConnect = BuildAreaArrows[j].connectedNode;
                    if (oConnect != null) {
                        BuildAreaArrows[j].RemoveConnectedNode();
                        SetNewConnection(BuildAreaArrows[j], oConnect);
                    } else if (BuildAreaArrows[j].elseActive) {
                        BuildAreaArrows[j].RefreshLine();
                    }
                }
            }
        } else {
            for (int i = 0; i < BuildAreaArrows.Count; i++) {
                if (BuildAreaArrows[i] == null) {
                    BuildAreaArrows.RemoveAt(i);
                    i--;
                } else {
                    BuildAreaArrows[i].RefreshLine();
                }
            }
        }
    }

    /// <summary>
    /// Runs RefreshArrows at the end of the current frame; callers start it as a coroutine.
    /// </summary>
    public IEnumerator DelayedRefreshArrows(bool rebuild = false) {
        yield return new WaitForEndOfFrame();
        RefreshArrows(rebuild);
    }

    /// <summary>
    /// Clears the drone's LEDs and the four brain LEDs.
    /// </summary>
    void DroneModeLEDsReset() {
        timeLine.SC.resetLEDs();
        ShowMeccaBrainLeds(false, false, false, false);
    }
    
    void DroneModeServosReset() {
        timeLine.SC.ServosReset();
	}

    /// <summary>
    /// On a drone, switches the animation page to sliders and resets the LEDs and servos. Every
    /// robot then gets a timeline reset and the eye color (module 1) set to blue with no fade.
    /// </summary>
    void TimelineReset() {
		if ( timeLine.SC.BLE.IsDrone() ) {
            if (AnimationBuilderPage.instance != null) {
                AnimationBuilderPage.instance.ActivateMode(ModeSelector.MODE.SLIDERS);
            }
            DroneModeLEDsReset();
            DroneModeServosReset();
        }
        
        timeLine.Reset();
		timeLine.SC.setColor(1, new Color(0, 0, 1.0f), 0);
    }
    
    /// <summary>
    /// A node dropped next to a combo becomes that combo's else when it is allowed as one.
    /// Otherwise it joins the grid and list, and is inserted onto the drag arrow or appended at the
    /// bottom. A file node waiting in m_savedNode is not inserted yet; TriggerLoadClose inserts it
    /// later using the arrow left in dragArrow.
    /// </summary>
    public void BehaviorNodeAdd(GameObject aBehaviorNode) {
        ComboNode comboAdjacent = buildArea.GetComboAdjacent(aBehaviorNode.GetComponent<RectTransform>());
        BehaviorNode bn = aBehaviorNode.GetComponent<BehaviorNode>();
        if (comboAdjacent != null && bn.canBeElse && 
            BehaviorNode.IsComboElseValid(comboAdjacent, bn.NodeType)) {
            comboAdjacent.elseNode.Activate();
            List<Vector3> eNPath = new List<Vector3>();
            eNPath.Add(comboAdjacent.GetComponent<checkConection>().conPoints[1].position);
            eNPath.Add(comboAdjacent.elseNode.conPoints[3].position);
            comboAdjacent.GetComponent<checkConection>().elseArrow.SetExtraPath(eNPath);
            comboAdjacent.elseNode.SetLinkedNode( bn );
            comboAdjacent.GetComponent<checkConection>().elseArrow.elseActive = true;
            draggingSomething = false;
            DeterminePlayButtonActive();
            RefreshArrows(true);
        }else {
            buildArea.AddObject(aBehaviorNode.GetComponent<RectTransform>());
            BuildAreaObjects.Add(aBehaviorNode.GetComponent<RectTransform>());
            CheckNodesAndDisplayTooltip();

            if (dragArrow != null) {
                if (m_savedNode == null) {
                    ConnectNewInMiddle(bn, dragArrow);
                    dragArrow = null;
                }
            } else {
                ConnectNewAtBottom();
                dragArrow = null;
            }
            draggingSomething = false;
            DeterminePlayButtonActive();
        }
    }

    /// <summary>
    /// The tooltip appears only when the first node is added (count 2 with the start object), and
    /// only once. It hides when more nodes exist.
    /// </summary>
    void CheckNodesAndDisplayTooltip()
    {
        if(BuildAreaObjects.Count == 2)
        {
            if(!seenTooltip)
            {
                tooltip.SetActive(true);
                seenTooltip = true;
            }
        }
        else if(BuildAreaObjects.Count > 2)
        {
            tooltip.SetActive(false);
        }
    }

    /// <summary>
    /// Only listed type names are created. Names without a case in CreateBehaviorNode, such as
    /// EyeLight and Meccabrain, give null, and false is returned. A new file node becomes
    /// m_savedNode until its file is chosen.
    /// </summary>
    public bool NodeCreateFromDrop(string type, Vector3 aLocalScale, Vector3 dropPos) {
        m_modified = true;
        bool arrowOn = false;

        List<string> allowed = new List<string>();
        allowed.Add("Counter");
        allowed.Add("Timer");
        allowed.Add("Meccabrain");
        allowed.Add("MeccabrainTrigger");
        allowed.Add("VoiceTrigger");
        allowed.Add("Servo");

        allowed.Add("EyeLight");
        allowed.Add("LedServo");

        allowed.Add("ServoLED");

        allowed.Add("Anim");
        allowed.Add("FileAudio");
        allowed.Add("OutputMotor");
        allowed.Add("OutputServo");
        allowed.Add("ButtonTrigger");
        allowed.Add("OutputText");
        allowed.Add("TimeOfDay");
        if (allowed.Contains(type)) {
            GameObject newItem = CreateBehaviorNode(type);
            if (newItem != null) {
                newItem.transform.position = dropPos;
                arrowOn = true;

				BehaviorNodeAnim bna = newItem.GetComponentInChildren<BehaviorNodeAnim>();
                if (bna != null) m_savedNode = bna;

                BehaviorNodeAdd(newItem);

                BehaviorNode bn = newItem.GetComponent<BehaviorNode>();
                bn.TriggerDropStart();
                if (!bn.isElse) {
                    DetermineNodeOrphan(bn);
                }
            }
        }
        return arrowOn;
    }

    /// <summary>
    /// Restores a node at its saved grid cell and builds its arrows as in ConnectNewAtBottom.
    /// Trigger outputs are enabled from the saved buttons. Drag and click sounds are wired up, and
    /// a combo also wires its children and rebuilds its own arrows. Connections are made later in
    /// JsonImport.
    /// </summary>
    public void AddNodeFromJSON(GameObject aBehaviorNode) {
        BehaviorNode bn = aBehaviorNode.GetComponent<BehaviorNode>();
        RectTransform rctCurrent = aBehaviorNode.GetComponent<RectTransform>();
        BuildAreaObjects.Add(aBehaviorNode.GetComponent<RectTransform>());
        CheckNodesAndDisplayTooltip();
        buildArea.AddObjectByGridPos(rctCurrent, bn.gridX, bn.gridY);
        checkConection cconnect = aBehaviorNode.GetComponent<checkConection>();
        if (bn.GetComponent<TriggerMeccaBrain>() != null) {
            TriggerMeccaBrain mb = bn.GetComponent<TriggerMeccaBrain>();
            AddArrowToNode(cconnect, Color.green, 4);
            AddArrowToNode(cconnect, Color.blue, 5);
            AddArrowToNode(cconnect, Color.yellow, 6);
            AddArrowToNode(cconnect, Color.red, 7);
            cconnect.EnableArrow(4, mb.GreenBtn);
            cconnect.EnableArrow(5, mb.BlueBtn);
            cconnect.EnableArrow(6, mb.YellowBtn);
            cconnect.EnableArrow(7, mb.RedBtn);
        } else {
            AddArrowToNode(cconnect, Color.black);
            if (!bn.IsOutput) {
                AddArrowToNode(cconnect, colorOrange, 1);
                if (bn.NodeType != BehaviorNodeTypes.BehaviorNodeType.TimeOfDay &&
                    bn.NodeType != BehaviorNodeTypes.BehaviorNodeType.Counter) {
                    bn.elseNode = ElseNode.Factory();
                }
            }
        }
        DragMe dm = bn.GetComponent<DragMe>();
        if (dm != null) {
            dm.dragStartSFX = dragStartSFX;
            dm.dragEndSFX = dragEndSFX;
            if (bn.NodeType == BehaviorNodeTypes.BehaviorNodeType.ComboNode) {
                ComboNode cn = bn.GetComponent<ComboNode>();
                if (cn.firstNode != null) {
                    dm = cn.firstNode.GetComponent<DragMe>();
                    if (dm != null) {
                        dm.dragStartSFX = dragStartSFX;
                        dm.dragEndSFX = dragEndSFX;
                    }
                }
                if(cn.secondNode != null){
                    dm = cn.secondNode.GetComponent<DragMe>();
                    if (dm != null) {
                        dm.dragStartSFX = dragStartSFX;
                        dm.dragEndSFX = dragEndSFX;
                    }
                }
                cn.AddPostJsonArrows();
            }
        }
        Button aB = bn.GetComponent<Button>();
        if (aB != null) {
            aB.onClick.AddListener(delegate {
                clickSFX.Play();
            });
        }
    }

    /// <summary>
    /// Makes a node for an else slot without placing it on the grid. Anim and audio nodes become
    /// m_savedNode until a file is chosen.
    /// </summary>
    public BehaviorNode CreateBehaviorNodeForElse(string newType, bool showImmediate = true) {
        GameObject newItem = CreateBehaviorNode(newType);
        BehaviorNode bn = newItem.GetComponent<BehaviorNode>();
        if (showImmediate) {
            bn.TriggerDropStart();
        }

		if ( bn.NodeType == BehaviorNodeTypes.BehaviorNodeType.Anim ||
             bn.NodeType == BehaviorNodeTypes.BehaviorNodeType.FileAudio ) {
			m_savedNode = bn;
		}
        return bn;
    }

    /// <summary>
    /// Arrows for a node placed inside a combo. They are created hidden, because the combo draws
    /// the outside connections.
    /// </summary>
    public void PostCreationArrowBuild(BehaviorNode bn) {
        checkConection newCon = bn.GetComponent<checkConection>();
        AddArrowToNode(newCon, Color.black);
        newCon.EnableArrow(2, false);
        if (!bn.IsOutput) {
            AddArrowToNode(newCon, colorOrange, 1);
            if (bn.NodeType != BehaviorNodeTypes.BehaviorNodeType.TimeOfDay &&
                bn.NodeType != BehaviorNodeTypes.BehaviorNodeType.Counter) {
                bn.elseNode = ElseNode.Factory();
            }
            newCon.EnableArrow(1, false);
        }
    }

    /// <summary>
    /// Drops a new node type onto an existing node. Two inputs of the same type, other than
    /// time-of-day, become node and else. Anything else becomes a new combo at the existing node's
    /// spot that takes over its incoming arrows, its main connection (at the same connection index)
    /// and its else. The existing node is first in the combo and the new node second.
    /// </summary>
    public void BehaviorNodeCombine(BehaviorNode existingNode, string newType) {
        GameObject newItem = CreateBehaviorNode(newType);
        BehaviorNode comObj = newItem.GetComponent<BehaviorNode>();
        checkConection newObjectCheck = comObj.GetComponent<checkConection>();
        checkConection existingCheck = existingNode.GetComponent<checkConection>();
        bool orphanStatus = existingNode.isOrphan;
        bool isElseAllowed = (existingNode.NodeType == comObj.NodeType) && !(existingNode.NodeType == BehaviorNodeTypes.BehaviorNodeType.TimeOfDay);
        bool isBothInput = existingNode.isInput && comObj.isInput;
        if (isElseAllowed && isBothInput) {
            Vector2 addElseGrid = buildArea.GetGridFromPosition(existingNode.transform.localPosition);
            addElseGrid.x += 1;
            buildArea.PushAsideSpace(addElseGrid);
            ElseNode eN = existingNode.elseNode;
            eN.Activate();
            List<Vector3> eNPath = new List<Vector3>();
            eNPath.Add(existingCheck.conPoints[1].position);
            eNPath.Add(existingCheck.conPoints[3].position);
            existingCheck.elseArrow.SetExtraPath(eNPath);
            eN.SetLinkedNode(comObj);
            buildArea.AddElse(eN);
            existingCheck.elseArrow.elseActive = true;

            DragMe dm = newItem.GetComponent<DragMe>();
            if (dm != null) {
                dm.dragStartSFX = dragStartSFX;
                dm.dragEndSFX = dragEndSFX;
            }
            Button aB = newItem.GetComponent<Button>();
            if (aB != null) {
                aB.onClick.AddListener(delegate {
                    clickSFX.Play();
                });
            }
        } else {
            GameObject newComboGO = ComboNode.Factory();
            ComboNode comb = newComboGO.GetComponent<ComboNode>();
            comb.isOrphan = orphanStatus;
            BuildAreaObjects.Add(newComboGO.GetComponent<RectTransform>());
            Vector3 replPos = existingNode.transform.position;
            newComboGO.transform.position = replPos;
            buildArea.RemoveObject(existingNode.GetComponent<RectTransform>());
            buildArea.AddObject(newComboGO.GetComponent<RectTransform>());

            checkConection grb = newComboGO.GetComponent<checkConection>();
            AddArrowToNode(grb, Color.black);
            AddArrowToNode(grb, colorOrange, 1);
            comb.elseNode = ElseNode.Factory();
            // Every arrow that pointed at the existing node is moved to the combo.
            for (int j = 0; j < BuildAreaArrows.Count; j++) { // has to be able to handle multiple arrows to the same node, and :arrows with old connections
                if (BuildAreaArrows[j].connectedNode == existingNode) {
                    BuildAreaArrows[j].RemoveConnectedNode();
                    SetNewConnection(BuildAreaArrows[j], comb);
                }
            }
            if (existingCheck.objectConnected) {
                BehaviorNode bn = existingCheck.objectConnected;
                SetNewConnection(grb.conPoints[existingCheck.chosenConnection.index].outArrow, bn);
                existingCheck.chosenConnection.outArrow.RemoveConnectedNode();
            }
            if (existingCheck.elseConnected != null || (existingCheck.elseArrow != null && existingCheck.elseArrow.elseActive)) {
                print("else node for existing");
                BehaviorNode bn = existingCheck.elseConnected;
                existingCheck.elseArrow.elseActive = false;
                existingCheck.elseArrow.RemoveConnectedNode();
                existingCheck.elseArrow.SetEnabled(false);
                if (existingNode.elseNode != null) {
                    ElseNode eN = existingNode.elseNode;
                    BehaviorNode cBN = eN.linkedNode;
                    buildArea.RemoveElse(existingNode);
                    eN.EmptyLinkedNode();
                    existingCheck.RemoveNode(bn);
                    eN.Deactivate();
                    if (cBN != null) {
                        comb.elseNode.SetLinkedNode(cBN);
                        buildArea.AddElse(comb.elseNode);
                    }
                }
                comb.elseNode.Activate();
                if (bn != null) {
                    SetNewConnection(grb.elseArrow, bn);
                } else {
                    grb.elseArrow.elseActive = true;
                }
            }
            // The existing node and its main arrow leave the global lists before it is made the
            // combo's first node.
            BuildAreaObjects.Remove(existingNode.GetComponent<RectTransform>());
            BuildAreaArrows.Remove(existingCheck.chosenConnection.outArrow);
            comb.SetNode(existingNode, 1);
            comb.SetNode(comObj, 2);
            PostCreationArrowBuild(comObj);

            DragMe dm = comb.GetComponent<DragMe>();
            if (dm != null) {
                dm.dragStartSFX = dragStartSFX;
                dm.dragEndSFX = dragEndSFX;
            }
            Button aB = comb.GetComponent<Button>();
            if (aB != null) {
                aB.onClick.AddListener(delegate {
                    clickSFX.Play();
                });
            }
        }
        if (comObj.NodeType == BehaviorNodeTypes.BehaviorNodeType.Anim ||
            comObj.NodeType == BehaviorNodeTypes.BehaviorNodeType.FileAudio) {
            m_savedNode = comObj;
        }
        comObj.TriggerDropStart();
        DeterminePlayButtonActive();
        RefreshArrows(true);
    }

    /// <summary>
    /// Combines two nodes already on the grid, using the same rules. For a combo, the second node
    /// is detached first and its else target deleted. Both nodes then leave the grid, the list and
    /// the arrow list, with the first node first.
    /// </summary>
    public void BehaviorNodeCombine(BehaviorNode firstNode, BehaviorNode secondNode) {
        checkConection firstCheck = firstNode.GetComponent<checkConection>();
        checkConection secondCheck = secondNode.GetComponent<checkConection>();
        bool orphanStatus = firstNode.isOrphan;
        bool isElseAllowed = (firstNode.NodeType == secondNode.NodeType) && !(firstNode.NodeType == BehaviorNodeTypes.BehaviorNodeType.TimeOfDay);
        bool isBothInput = firstNode.isInput && secondNode.isInput;
        if (isElseAllowed && isBothInput) {
            Vector2 addElseGrid = buildArea.GetGridFromPosition(firstNode.transform.localPosition);
            addElseGrid.x += 1;
            buildArea.PushAsideSpace(addElseGrid);
            ElseNode eN = firstNode.elseNode;
            eN.Activate();
            List<Vector3> eNPath = new List<Vector3>();
            eNPath.Add(firstCheck.conPoints[1].position);
            eNPath.Add(firstCheck.conPoints[3].position);
            firstCheck.elseArrow.SetExtraPath(eNPath);
            ReadyForElse(secondNode);
            eN.SetLinkedNode( secondNode );
            buildArea.AddElse(eN);
            firstCheck.elseArrow.elseActive = true;

            DragMe dm = secondNode.GetComponent<DragMe>();
            if (dm != null) {
                dm.dragStartSFX = dragStartSFX;
                dm.dragEndSFX = dragEndSFX;
            }
            Button aB = secondNode.GetComponent<Button>();
            if (aB != null) {
                aB.onClick.AddListener(delegate {
                    clickSFX.Play();
                });
            }
        } else {
            GameObject newCombo = ComboNode.Factory();
            ComboNode parentCombo = newCombo.GetComponent<ComboNode>();
            parentCombo.isOrphan = orphanStatus;
            BuildAreaObjects.Add(newCombo.GetComponent<RectTransform>());
            Vector3 replPos = firstNode.transform.position;
            newCombo.transform.position = replPos;
            buildArea.RemoveObject(firstNode.GetComponent<RectTransform>());
            buildArea.RemoveObject(secondNode.GetComponent<RectTransform>());
            buildArea.AddObject(newCombo.GetComponent<RectTransform>());

            checkConection comboCheck = newCombo.GetComponent<checkConection>();
            AddArrowToNode(comboCheck, Color.black);
            AddArrowToNode(comboCheck, colorOrange, 1);
            parentCombo.elseNode = ElseNode.Factory();
            for (int j = 0; j < BuildAreaArrows.Count; j++) { // has to be able to handle multiple arrows to the same node, and :arrows with old connections
                if (BuildAreaArrows[j].connectedNode == firstNode) {
                    BuildAreaArrows[j].RemoveConnectedNode();
                    SetNewConnection(BuildAreaArrows[j], parentCombo);
                }
            }
            if (firstCheck.objectConnected) {
                BehaviorNode bn = firstCheck.objectConnected;
                SetNewConnection(comboCheck.conPoints[firstCheck.chosenConnection.index].outArrow, bn);
                firstCheck.chosenConnection.outArrow.RemoveConnectedNode();
            }
            if (firstCheck.elseConnected != null || (firstCheck.elseArrow != null && firstCheck.elseArrow.elseActive)) {
                BehaviorNode bn = firstCheck.elseConnected;
                firstCheck.elseArrow.elseActive = false;
                firstCheck.elseArrow.RemoveConnectedNode();
                firstCheck.elseArrow.SetEnabled(false);
                if (firstNode.elseNode != null) {
                    ElseNode eN = firstNode.elseNode;
                    buildArea.AddElse(eN);
                    BehaviorNode cBN = eN.linkedNode;
                    eN.EmptyLinkedNode();
                    firstCheck.RemoveNode(bn);
                    eN.Deactivate();
                    if (cBN != null) {
                        parentCombo.elseNode.SetLinkedNode(cBN);
                        buildArea.AddElse(parentCombo.elseNode);
                    }
                }
                parentCombo.elseNode.Activate();
                if (bn != null) {
                    SetNewConnection(comboCheck.elseArrow, bn);
                } else {
                    comboCheck.elseArrow.elseActive = true;
                }
            }
            ReadyForCombo(secondNode);
            if (secondCheck.objectConnected) {
                secondCheck.chosenConnection.outArrow.RemoveConnectedNode();
            }
            if (secondCheck.elseConnected != null || (secondNode.elseNode != null && secondNode.elseNode.linkedNode != null)) {
                secondCheck.elseArrow.RemoveConnectedNode();
                secondCheck.elseArrow.elseActive = false;
                if (secondNode.elseNode.linkedNode != null) {
                    deleteObject(secondNode.elseNode.linkedNode.gameObject);
                }
            }
            BuildAreaObjects.Remove(firstNode.GetComponent<RectTransform>());
            BuildAreaObjects.Remove(secondNode.GetComponent<RectTransform>());
            BuildAreaArrows.Remove(firstCheck.chosenConnection.outArrow);
            BuildAreaArrows.Remove(secondCheck.chosenConnection.outArrow);
            parentCombo.SetNode(firstNode, 1);
            parentCombo.SetNode(secondNode, 2);
            DragMe dm = newCombo.GetComponent<DragMe>();
            if (dm != null) {
                dm.dragStartSFX = dragStartSFX;
                dm.dragEndSFX = dragEndSFX;
            }
            Button aB = newCombo.GetComponent<Button>();
            if (aB != null) {
                aB.onClick.AddListener(delegate {
                    clickSFX.Play();
                });
            }
        }
        DeterminePlayButtonActive();
        RefreshArrows(false);
    }

    /// <summary>
    /// Cancels a drag of the combo. The children are moved out of the combo before it is deleted,
    /// because destroying a parent also destroys its children. Each child is then placed back on
    /// the grid as a normal node.
    /// </summary>
    public void ComboBehaviorSplit(ComboNode combo) {
        if (DragMe.m_DraggingIcon != null &&
            DragMe.m_DraggingIcon.GetComponent<DragMe>().myFatherObj == combo.gameObject) {
            DragMe.cleanUp(DragMe.m_DraggingIcon.GetComponent<DragMe>());
        }
        BehaviorNode firstNode = combo.firstNode;
        BehaviorNode secondNode = combo.secondNode;
        if (firstNode != null) {
            firstNode.transform.parent = null;
            firstNode.transform.position = combo.transform.position;
        }
        if (secondNode != null) {
            secondNode.transform.parent = null;
            secondNode.transform.position = combo.transform.position;
        }
        deleteObject(combo.gameObject);
        if (firstNode != null) {
            PlaceOldComboPiece(firstNode);
        }
        if (secondNode != null) {
            PlaceOldComboPiece(secondNode);
        }
    }

    /// <summary>
    /// Re-registers the piece on the grid and in the list, re-enables all its arrows and dragging,
    /// and re-checks whether it is an orphan.
    /// </summary>
    public void PlaceOldComboPiece(BehaviorNode bn) {
        buildArea.AddObject(bn.GetComponent<RectTransform>(), true, true);
        BuildAreaObjects.Add(bn.GetComponent<RectTransform>());
        bn.comboParent = null;
        checkConection cc = bn.GetComponent<checkConection>();
        for (int i = 0; i < cc.conPoints.Length; i++) {
            cc.EnableArrow(i, true);
        }
        bn.GetComponent<DragMe>().enabled = true;
        DetermineNodeOrphan(bn);
        bn.UnholdNode();
    }

    /// <summary>
    /// After the node goes into the combo slot, the combo's else is destroyed if its type is no
    /// longer allowed for the new pair.
    /// </summary>
    public void AddNodeToCombo(BehaviorNode bn, ComboEmptyTarget cet) {
        ReadyForCombo(bn);
        ComboNode parent = cet.parentNode;
        parent.SetNode(bn, cet.targetNode);
        ElseNode cetElse = parent.elseNode;
        if(cetElse.linkedNode != null && !BehaviorNode.IsComboElseValid(parent, cetElse.linkedNode.NodeType)) {
            GameObject elseToDestroy = cetElse.linkedNode.gameObject;
            cetElse.EmptyLinkedNode();
            Destroy(elseToDestroy);
        }
        DeterminePlayButtonActive();
    }

    /// <summary>
    /// Factory by type name; ServoLED and LedServo both give a light node. Unknown names return
    /// null. Every new node gets drag and click sounds.
    /// </summary>
    GameObject CreateBehaviorNode(string type) {
        GameObject newItem = null;
        switch (type) {
            case "Counter":
                newItem = CreateCounter.Factory();
                break;
            case "Timer":
                newItem = CreateTimerEditor.Factory();
                break;
            case "MeccabrainTrigger":
                newItem = TriggerMeccaBrain.Factory();
                break;
            case "VoiceTrigger":
                newItem = TriggerVoice.Factory();
                break;
            case "ButtonTrigger":
                newItem = TriggerButton.Factory();
                break;
            case "Servo":
                newItem = TriggerServo.Factory();
                break;
            case "ServoLED":
            case "LedServo":
                newItem = CreateLedServo.Factory();
                break;
            case "FileAudio":
                newItem = BehaviorNodeAnim.Factory(fileObjectInformation.TypeOfFile.Audio, true);
                break;
            case "Anim":
                newItem = BehaviorNodeAnim.Factory(fileObjectInformation.TypeOfFile.Anim, true);
                break;
            case "OutputMotor":
                newItem = OutputMotor.Factory();
                break;
            case "OutputServo":
                newItem = OutputServo.Factory();
                break;
            case "OutputText":
                newItem = TextNode.Factory();
                break;
            case "TimeOfDay":
                newItem = CreateTimeOfDayEditor.Factory();
                break;
        }
        if (newItem == null) {
            return null;
        }
        DragMe dm = newItem.GetComponent<DragMe>();
        if (dm != null) {
            dm.dragStartSFX = dragStartSFX;
            dm.dragEndSFX = dragEndSFX;
        }
        Button aB = newItem.GetComponent<Button>();
        if (aB != null) {
            aB.onClick.AddListener(delegate {
                clickSFX.Play();
            });
        }
        return newItem;
    }

    /// <summary>
    /// A node is an orphan unless some arrow reaches it from a non-orphan node or from a start
    /// without a BehaviorNode (the start object). For example, start→A→B: A has the start arrow, so
    /// it is not an orphan, and the check then passes on to B. The result also applies to the
    /// linked else node and spreads downstream, while m_orphanChecks stops the recursion around
    /// loops.
    /// </summary>
    public void DetermineNodeOrphan(BehaviorNode bn) {
        if (m_orphanChecks.Contains(bn)) {
            return;
        }
        m_orphanChecks.Add(bn);

        bool foundArrow = true;
        for (int i = 0; i < BuildAreaArrows.Count; i++) {
            if (BuildAreaArrows[i] == null) {
                continue;
            }
            ArrowHelper aH = BuildAreaArrows[i];
            BehaviorNode iB = null;
            if (aH.startNode != null) {
                iB = aH.startNode.GetComponent<BehaviorNode>();
            }
            if (aH.connectedNode == bn) {
                if (iB == null || iB.isOrphan == false) {
                    foundArrow = false;
                    break;
                }
            }
        }
        bn.SetOrphan(foundArrow);
        if (bn.elseNode != null && bn.elseNode.linkedNode != null) {
            bn.elseNode.linkedNode.SetOrphan(foundArrow);
        }
        checkConection oN = bn.GetComponent<checkConection>();
        if (oN.objectConnected != null) {
            DetermineNodeOrphan(oN.objectConnected);
        }
        if (oN.elseConnected != null) {
            DetermineNodeOrphan(oN.elseConnected);
        }
        m_orphanChecks.Remove(bn);
    }

    /// <summary>
    /// Play is enabled exactly when the start object has a connection.
    /// </summary>
    public void DeterminePlayButtonActive() {
        playBtn.Interactable = m_startGameObject.GetComponent<checkConection>().objectConnected != null;
    }

    /// <summary>
    /// Static, but it reads through instance, so it is only valid after Awake.
    /// </summary>
    public static bool isOffline { get { return !instance.timeLine.SC.BLE.IsDeviceConnected(); } }
    
    /// <summary>
    /// Writes the behavior as JSON with the ".bbfile" extension, sends a save analytics event and
    /// clears the modified flag. It returns true in every case.
    /// </summary>
    public bool Serialize( string aFileName ) {
        bool result = true;
        JsonData exportData = JsonExport();
        string jsonString = exportData.ToJson();
        FileHelper.instance.FileTextWrite( aFileName, ".bbfile", jsonString );
        SwrveManager swrve = SwrveManager.Instance;
        string eventName = "Saved Files|Save";
        Dictionary<string, string> payload = new Dictionary<string, string>();
        payload.Add("Mode", "Behavior Builder");
        swrve.SendEvent(eventName, payload);
        m_modified = false;
        return result;
    }

    /// <summary>
    /// Resets to an empty behavior (start object only) before importing, so that saved grid indices
    /// line up.
    /// </summary>
    public bool Deserialize( string aFileName ) {
        bool result = true;
        string jsonString = FileHelper.instance.FileTextRead( aFileName, ".bbfile" );
        CreateNewBehavior();
        JsonStringImport( jsonString );
        m_modified = false;
        return result;
    }

    /// <summary>
    /// The start connection is stored as the connected node's grid index, or -1 if there is none.
    /// Index 0 (the start object) and entries without a BehaviorNode are left out of the node list.
    /// </summary>
    public JsonData JsonExport() {
        JsonData result = new JsonData();

        result[kPelrolixFileType] = kPelrolixFileTypeBehavior;
        result[kPelrolixVersion] = CurrentBundleVersion.version;

        int startIndex = -1; 
        checkConection check = m_startGameObject.GetComponent<checkConection>();
        if ( check != null && check.objectConnected != null ) {
            startIndex = check.objectConnected.GridIndex();
        }
        result[kStartConnection] = startIndex;

        JsonData nodeResult = new JsonData();
        nodeResult.SetJsonType( JsonType.Array );
        for( int i=1; i<BuildAreaObjects.Count; ++i ) {
            BehaviorNode child = BuildAreaObjects[i].GetComponent<BehaviorNode>();
            if ( null != child ) {
                nodeResult.Add( child.JsonExport() );
            }
        }
        result[kPelrolixBehaviorNodeList] = nodeResult;
        return result;
    }

    public void JsonStringImport(string aJsonString) {
        JsonData jsonData = JsonMapper.ToObject(aJsonString);
        JsonImport(jsonData);
    }

    /// <summary>
    /// Runs in two passes so every node exists before any connection is made: first each node is
    /// created, then the start arrow and each node's arrows are linked through saved indices, with
    /// -1 meaning none. List entry i is node i + 1, because grid index 0 is the start object.
    /// Orphan status and play state are recomputed at the end.
    /// </summary>
    public void JsonImport(JsonData aJsonData) {
        if ( ( null != aJsonData ) && (kPelrolixFileTypeBehavior == (string)aJsonData[kPelrolixFileType])) {
            string jsonVersion = (string)aJsonData[kPelrolixVersion];

            JsonData nodeList = aJsonData[kPelrolixBehaviorNodeList];
            for( int i=0; i<nodeList.Count; ++i ) {
                JsonData nodeData = nodeList[i];

                GameObject newNode = BehaviorNodeBuilder.FactoryFromJson( nodeData );
				if ( newNode != null ) {
                    AddNodeFromJSON( newNode );
                } else {
                    Debug.LogError( "Failed to create behavior node " + i );
                }
            }
            
            
            int zeroIndex = (int)aJsonData[kStartConnection];
            if ( zeroIndex > -1 ) {
                ArrowHelper zeroArrow = m_startGameObject.GetComponent<checkConection>().mainArrow;
                BehaviorNode node = buildArea.GetNodeByIndex(zeroIndex);
                SetNewConnection(zeroArrow, node);
            }

            for( int i=0; i<nodeList.Count; ++i ) {
                JsonData nodeData = nodeList[i];
                int normalC = (int)nodeData["NodeNormalC"];
                int elseC = (int)nodeData["NodeElseC"];
                BehaviorNode node = buildArea.GetNodeByIndex( i + 1 );
                if ( node != null ) {
                    checkConection con = node.GetComponent<checkConection>();
                    TriggerMeccaBrain brain = node.GetComponent<TriggerMeccaBrain>();
                    // Brain-trigger outputs are restored to green 4, blue 5, red 7 and yellow 6.
                    if ( brain != null ) {
                        int greenC = (int)nodeData["Greend"];
                        int blueC = (int)nodeData["BlueC"];
                        int redC = (int)nodeData["Red"];
                        int yellC = (int)nodeData["Yellow"];

                        if ( greenC > -1 ) {
                            BehaviorNode green = buildArea.GetNodeByIndex(greenC);
                            SetNewConnection(con.conPoints[4].outArrow, green);
                        }
                        if ( blueC > -1 ) {
                            BehaviorNode blue = buildArea.GetNodeByIndex(blueC);
                            SetNewConnection(con.conPoints[5].outArrow, blue);
                        }
                        if ( redC > -1 ) {
                            BehaviorNode red = buildArea.GetNodeByIndex(redC);
                            SetNewConnection(con.conPoints[7].outArrow, red);
                        }
                        if ( yellC > -1 ) {
                            BehaviorNode yell = buildArea.GetNodeByIndex(yellC);
                            SetNewConnection(con.conPoints[6].outArrow, yell);
                        }
                    } else {
                        if (normalC > -1) {
                            BehaviorNode normal = buildArea.GetNodeByIndex(normalC);
                            SetNewConnection(con.mainArrow, normal);
                        }
                        if ( elseC > -1 ) {
                            BehaviorNode elseN = buildArea.GetNodeByIndex(elseC);
                            SetNewConnection(con.elseArrow, elseN);
                            if ( node.elseNode != null ) {
                                buildArea.AddElse(node.elseNode);
                            }
                        } else if (node.waitingForElse) {
                            node.elseNode.Activate();
                            buildArea.AddElse(node.elseNode);
                            List<Vector3> eNPath = new List<Vector3>();
                            eNPath.Add(con.elseArrow.startNode.conPoints[1].position);
                            eNPath.Add(node.elseNode.GetComponent<checkConection>().conPoints[3].position);
                            con.elseArrow.SetExtraPath(eNPath);
                            con.elseArrow.elseActive = true;
                        }
                        node.waitingForElse = false;
                    }
                }
            }
            List<BehaviorNode> batchCheckNodes = buildArea.AllNodes();
            foreach (BehaviorNode fBN in batchCheckNodes) {
                DetermineNodeOrphan(fBN);
            }
            DeterminePlayButtonActive();
        }
    }
    
    /// <summary>
    /// Picks the robot camera for the current model, falling back to m_robotCamera.
    /// </summary>
    public Camera GetRobotCamera() {
        PelrolixConfig.MODEL pelrolix = PageManagerSingleton.Instance.currentPelrolix.model;

        switch(pelrolix) {
            case PelrolixConfig.MODEL.SHORT:
                return BehaviorBuilderPage.Instance.shortPelrolix.GetComponent<MeccCameraReference>().meccCamera;
            case PelrolixConfig.MODEL.SHORTG16:
                return BehaviorBuilderPage.Instance.shortPelrolixG16.GetComponent<MeccCameraReference>().meccCamera;
            case PelrolixConfig.MODEL.TALL:
                return BehaviorBuilderPage.Instance.tallPelrolix.GetComponent<MeccCameraReference>().meccCamera;
            case PelrolixConfig.MODEL.TALLG16:
                return BehaviorBuilderPage.Instance.tallPelrolixG16.GetComponent<MeccCameraReference>().meccCamera;
            default:
                return m_robotCamera;
        }
    }
}
