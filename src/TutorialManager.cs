/*
 * Runs a guided tutorial by steering a SimpleSequencer (skip, pause, resume) while covering the
 * rest of the screen with overlay panels and pointing arrows and outlines at fixed entries of
 * m_uiList. Public PointTo and LimitTo methods show a hint, and most start WaitForAudio, which
 * blocks around the target once the voice-over stops. ProgressToNext takes the name of the tapped
 * trigger. It clears the block and then resumes the sequencer or skips it, choosing the target by
 * whether that trigger was seen before. Update polls the BLE link each frame, switching to offline
 * mode or inserting a drone blocker, and re-creates a transparent block whenever nothing else
 * covers the screen. Progress lives in instance flags and in the static ACTIVE, COMPLETE and
 * CONNECTING flags, and completion is kept in PlayerPrefs.
 */
using PRILENO.BLE;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The component exposes itself through the static instance property, and the last one to run Awake
/// is the one returned.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    [SerializeField]
    public SimpleSequencer m_sequencer;
    [SerializeField]
    public GameObject m_coach;
    [SerializeField]
    public SimpleSequencer[] sequencerList;

    [SerializeField]
    private Transform m_uiRoot;
    [SerializeField]
    private Transform[] m_uiList;

    [SerializeField]
    private GameObject m_blockPanelPrefab;
    /// <summary>
    /// Instance of m_blockPanelPrefab placed beside the highlighted piece. When it is non-null a
    /// targeted block is active, and Update and ProgressToNext check that before adding another
    /// block.
    /// </summary>
    private GameObject m_blockingPanel = null;
    /// <summary>
    /// Kept apart from m_blockingPanel so the timeline can be blocked at the same time as the
    /// record UI. Only CleanUpUIBlock removes it.
    /// </summary>
    private GameObject m_timelineBlockingPanel = null;
    [SerializeField]
    private GameObject m_blankBlocking = null;
    [SerializeField]
    private Image m_blankBlockingImage = null;
    [SerializeField]
    private GameObject m_drawerBlocker;
    [SerializeField]
    private GameObject m_arrow;
    [SerializeField]
    private GameObject m_curvedArrow;
    [SerializeField]
    private GameObject m_outlineCircle;
    [SerializeField]
    private GameObject m_outlineSquare;
    [SerializeField]
    private ParticleSystem m_effectObject;
    [SerializeField]
    private ScanManager m_scan;
    [SerializeField]
    private SaveAnimButton m_saveSlideOut;
    [SerializeField]
    private DrawerManager m_bottomMenu;
    [SerializeField]
    private Button m_saveCloseButton;

    /// <summary>
    /// Set by DisableRecordUIHidden. When TimelineSlider arrives while the sequencer is paused, it
    /// sends the flow straight to SecondLimitToPlay without resuming.
    /// </summary>
    private bool m_progressDirectlyToPlay = false;
    /// <summary>
    /// These flags tell a trigger's first occurrence from later ones, so the same tap skips to
    /// different targets. RestartTutorial clears all of them.
    /// </summary>
    private bool m_hasSkipped = false;
    private bool m_hasDoneLeftHand = false;
    private bool m_hasSlideTimeline = false;
    private bool m_hasPlayedBack = false;
    private bool m_hasPressedSave = false;
    private bool m_playedTutorialOnce = false;
    private bool m_isInDrone = false;
    /// <summary>
    /// Records whether the sequencer was already paused when the drone blocker appeared, so leaving
    /// drone mode resumes only a pause this class made itself.
    /// </summary>
    private bool m_wasPaused = false;

    /// <summary>
    /// Set when the user rejects Bluetooth or the link drops after a connection was accepted. It
    /// changes the skip targets for AnimateButton and Connected.
    /// </summary>
    private bool m_offlineMode = false;
    private bool m_hasAcceptedConnection = false;
    /// <summary>
    /// Stays false until a Connected trigger arrives. ConditionalPause pauses only while it is
    /// false, and StartTutorial, AutoRobotScan and RestartTutorial reset it.
    /// </summary>
    private bool m_hasPassedPauseCondition = false;
    /// <summary>
    /// Makes EndConnection's main work run once. StartConnection, StartTutorial, ResetEnded and
    /// RestartTutorial clear it again.
    /// </summary>
    private bool m_ended = false;
    public GameObject m_micPopup;
    public bool preventNextScan = false;

    /// <summary>
    /// True while the tutorial runs. Awake sets it only when the tutorial is not complete, and
    /// CompleteTutorial clears it.
    /// </summary>
    public static bool ACTIVE = false;
    [SerializeField]
    private GameObject m_dronePrefab;
    private GameObject m_droneBlocker;

    private bool m_forceAllowClicks = false;

    /// <summary>
    /// Setting this true also hides the blank blocker at once, and CreateTransScreenBlock does
    /// nothing while it is true. Setting it false does not bring the blocker back.
    /// </summary>
    public bool forceAllowClicks
    {
        get
        {
            return m_forceAllowClicks;
        }
        set
        {
            m_forceAllowClicks = value;
            if (m_blankBlocking.activeSelf && m_forceAllowClicks)
            {
                m_blankBlocking.SetActive(false);
            }
        }
    }

    public static bool COMPLETE;
    /// <summary>
    /// Set true by the MeccaSelector(Clone) trigger. Cleared by Connected and by SetToOffline.
    /// </summary>
    public static bool CONNECTING;

    public bool testTutorial = false;
    public DisableDuringAudio audioChecker;

    /// <summary>
    /// Filled by PointToRobotConnect with the button's grandparent and read by LimitToRobotConnect.
    /// If it is still null, WaitForAudio falls back to the full-screen blocker.
    /// </summary>
    RectTransform m_meccButton;

    /// <summary>
    /// While true, CleanUpUIBlock (and so BlockAroundUI) leaves arrows and outlines visible.
    /// WaitForAudio sets it back to false once its targeted block is in place.
    /// </summary>
    bool m_keepArrowsOn = false;

    private static TutorialManager m_instance;

    public static TutorialManager instance
    {
        get
        {
            return m_instance;
        }
    }

    [SerializeField]
    private GameObject endTutorial;

    // Use this for initialization
    void Awake ()
    {
        // testTutorial forces the tutorial to run. Otherwise a missing TUTORIAL_COMPLETE key reads
        // as 0, which counts as not complete, so a fresh install starts the tutorial.
        if (testTutorial)
        {
            COMPLETE = false;
        }
        else
        {
            COMPLETE = PlayerPrefs.GetInt("TUTORIAL_COMPLETE") == 1;
        }
        if (!COMPLETE)
        {
            ACTIVE = true;
        }

        m_instance = this;
    }

    void Update()
    {
        if(ACTIVE)
        {
            // Once the sequencer passes frame 50 the popup is hidden and the reference dropped, so
            // this happens only once per popup given through SetMicPopup.
            if (m_micPopup != null && m_sequencer.currentFrame >= 50)
            {
                m_micPopup.SetActive(false);
                m_micPopup = null;
            }

            // A link that drops after a connection was accepted switches the tutorial to offline
            // mode. Clearing m_hasAcceptedConnection keeps this from firing again.
            if(m_hasAcceptedConnection && !m_offlineMode && !m_scan.BLE.IsDeviceConnected())
            {
                m_hasAcceptedConnection = false;
                m_offlineMode = true;
            }

			if (m_scan.BLE.IsDeviceConnected() || m_isInDrone)
			{
				// Entering drone mode creates the blocker only once, guarded by m_isInDrone, and
				// remembers whether the sequencer was already paused before pausing it.
				if(m_scan.BLE.IsDrone() && m_hasAcceptedConnection)
				{
                    if (!m_isInDrone)
                    {
						Debug.Log("Is Drone Activated");
						m_droneBlocker = Instantiate(m_dronePrefab);
						m_droneBlocker.transform.SetParent(m_uiRoot, false);
						m_droneBlocker.transform.SetAsLastSibling();
						m_isInDrone = true;
						m_wasPaused = m_sequencer.paused;
						if (!m_wasPaused)
						{
							print("paused");
							m_sequencer.Pause();
						}
                    }
				}
                else if(m_isInDrone)
				{
					Destroy(m_droneBlocker);
					m_isInDrone = false;
					if (!m_wasPaused)
					{
						m_sequencer.Resume();
					}
					m_wasPaused = false;
					m_scan.tutorialDroneSwitch = true;
					m_scan.UpdateConnectInfo();
				}     
			}

			// Before frame 63, if no blocker of any kind is up and no piece is highlighted, a
			// transparent full-screen block is put back every frame. This keeps stray taps out
			// between hints, unless forceAllowClicks makes CreateTransScreenBlock return early.
			if (!m_blankBlocking.activeSelf && m_sequencer.currentFrame < 63 && m_blockingPanel == null && m_timelineBlockingPanel == null && m_currentUIPiece == string.Empty)
            {
                CreateTransScreenBlock();
            }
        }
    }

    /// <summary>
    /// Takes the first list entry whose name contains name: activates it if needed, stops the
    /// current sequencer if it is playing, and makes it current. If nothing matches, m_sequencer
    /// stays as it was. The old sequencer is stopped, not deactivated.
    /// </summary>
    public void SwitchSequencer(string name)
    {
        for (int i = 0; i < sequencerList.Length; i++)
        {
            if (!sequencerList[i].gameObject.activeSelf && sequencerList[i].gameObject.name.Contains(name))
            {
                sequencerList[i].gameObject.SetActive(true);
            }
            if (sequencerList[i].gameObject.name.Contains(name))
            {
                if(m_sequencer.playing)
                {
                    m_sequencer.Stop();
                }
                m_sequencer = sequencerList[i];
                break;
            }
        }
    }

    public void SetToOffline()
    {
        // Reports the offline choice and closes the app-version popup if it is open before the
        // mode changes.
        SwrveManager.Instance.SendEvent("Pairing|Offline|Offline");
        if(m_scan.appVersion.gameObject.activeSelf)
        {
            m_scan.appVersion.ClosePopup();
        }
        m_offlineMode = true;
        CONNECTING = false;
        if (ACTIVE)
        {
            if(m_isInDrone)
            {
				Destroy(m_droneBlocker);
				m_isInDrone = false;
			}
            // During the tutorial, frames before 16 have not reached the offline branch yet, so
            // the sequencer jumps to 22 and scanning stops. At a later frame only the flags
            // change.
            if (m_sequencer.currentFrame < 16)
            {
                m_sequencer.SkipTo(22);
                m_scan.StopScan();
                m_scan.ClearOutMeccaInfo();
            }
        }
		//means its after the first pairing
		else
		{
			// Outside the tutorial the bottom menu is opened, the sequencer is parked at 11 and a
			// nearly transparent full-screen block goes up.
			m_sequencer.Pause();
			m_bottomMenu.Show(true);
			m_bottomMenu.ToggleClicked();
			m_sequencer.SkipTo(11);
			m_scan.StopScan();
			m_scan.ClearOutMeccaInfo();

			BlockAroundUI(null, 0.01f);
        }
    }

    public void SetToRescan()
    {
        // The rescan target depends on the sequencer: 13 in the tutorial, 6 otherwise. Afterwards
        // it is paused if SkipTo left it playing.
        if (ACTIVE)
        {
            m_sequencer.SkipTo(13);
        }
        else
        {
            m_sequencer.SkipTo(6);
        }
        if(m_sequencer.playing)
        {
            m_sequencer.Pause();
        }
    }

    /// <summary>
    /// Always clears earlier blocks first, so at most one targeted panel exists at a time. A null
    /// piece shows the shared full-screen blocker with the given alpha. Otherwise a new panel
    /// becomes the piece's sibling and the piece is moved last, so it draws above the panel and
    /// stays reachable.
    /// </summary>
    private void BlockAroundUI(Transform uiPiece, float opacity = 0.3f)
    {
        CleanUpUIBlock();

        if (uiPiece == null)
        {
            m_blankBlocking.SetActive(true);
            var color = m_blankBlockingImage.color;
            color.a = opacity;
            m_blankBlockingImage.color = color;
            // Moving the blocker last among its siblings makes it draw above everything else under
            // the same parent.
            m_blankBlocking.transform.SetAsLastSibling();
            return;
        }

        m_blockingPanel = Instantiate(m_blockPanelPrefab);
        var panel = m_blockingPanel.transform;
        m_blockingPanel.SetActive(true);
        var image = m_blockingPanel.GetComponent<Image>();
        var imageColor = image.color;
        imageColor.a = opacity;
        image.color = imageColor;
        // Recorded so Update knows a piece is highlighted and PointToRobotConnect can test its
        // name. CleanUpUIBlock clears it only when it destroys a targeted panel.
        m_currentUIPiece = uiPiece.name;
        var parentObject = uiPiece.parent;
        // Setting parent keeps the world position, so the next line snaps the panel to the
        // parent's origin.
        m_blockingPanel.transform.parent = parentObject;
        panel.localPosition = Vector3.zero;
        uiPiece.SetAsLastSibling();
    }

    /// <summary>
    /// Unlike BlockAroundUI it does not clear existing blocks or record m_currentUIPiece, so it can
    /// sit beside a targeted panel. A second call overwrites the reference and leaves the earlier
    /// panel in place.
    /// </summary>
    private void BlockAroundTimelineUI(Transform uiPiece, float opacity = 0.01f)
    {
        m_timelineBlockingPanel = Instantiate(m_blockPanelPrefab);
        var panel = m_timelineBlockingPanel.transform;
        m_timelineBlockingPanel.SetActive(true);
        var image = m_timelineBlockingPanel.GetComponent<Image>();
        var imageColor = image.color;
        imageColor.a = opacity;
        image.color = imageColor;
        var parentObject = uiPiece.parent;
        m_timelineBlockingPanel.transform.parent = parentObject;
        panel.localPosition = Vector3.zero;
        uiPiece.SetAsLastSibling();
    }

    public void CreateScreenBlock()
    {
        // Visible dim at alpha 0.3. The transparent version below uses 0.01.
        BlockAroundUI(null, 0.3f);
    }

    public void CreateTransScreenBlock()
    {
        if(m_forceAllowClicks)
        {
            return;
        }
        BlockAroundUI(null, 0.01f);
    }

    /// <summary>
    /// Removes every kind of block: it hides the blank blocker and destroys both panels. Arrows are
    /// hidden unless m_keepArrowsOn is set.
    /// </summary>
    public void CleanUpUIBlock()
    {
        m_blankBlocking.SetActive(false);
        if (!m_keepArrowsOn)
        {
            HideArrows();
        }
        if(m_blockingPanel != null)
        {
            Destroy(m_blockingPanel);
            m_currentUIPiece = string.Empty;
        }
        if (m_timelineBlockingPanel != null)
        {
            Destroy(m_timelineBlockingPanel);
        }
    }

    string m_currentUIPiece = string.Empty;

    /// <summary>
    /// Handles a tap reported by trigger name. BluetoothReject goes offline at once. While the
    /// sequencer is paused, the flags are recorded, some triggers skip ahead, and the block is
    /// cleared before Resume. While it plays, the block is cleared and a switch picks the skip
    /// target, often first occurrence versus later ones.
    /// </summary>
    public void ProgressToNext(string uiTriggerName = "")
    {
        if (uiTriggerName == "BluetoothReject")
        {
            SetToOffline();
            return;
        }
        else if(uiTriggerName == "MeccaSelector(Clone)")
        {
            CONNECTING = true;
        }
        else if(uiTriggerName == "Connected")
        {
            CONNECTING = false;
        }

        if (m_sequencer.paused)
        {
            var setToConnectoToApp = false;

            //UI SPECIFIC CODING (Limited by Animation)
            if (uiTriggerName.Contains("LeftHand"))
            {
                ShowEffect(Vector3.zero);
            }
            else if (uiTriggerName.Contains("RightHand"))
            {
                ShowEffect(Vector3.zero);
            }
            if (uiTriggerName == "TimelineSlider")
            {
                // The slider is locked once the user has used it. CompleteTutorial, SkipTutorial,
                // StopTutorial and the slider helpers unlock it.
                m_uiList[4].GetComponent<Slider>().interactable = false;

                if (m_progressDirectlyToPlay)
                {
                    m_progressDirectlyToPlay = false;
                    // SecondLimitToPlay pauses again and sets up its own block, so the method
                    // returns before Resume and the final screen-block check.
                    SecondLimitToPlay();
                    return;
                }
            }

            if (!m_hasDoneLeftHand && uiTriggerName == "DraggableButton(Clone)")
            {
                m_hasDoneLeftHand = true;
            }
            if (!m_hasSlideTimeline && uiTriggerName == "TimelineSlider")
            {
                m_hasSlideTimeline = true;
            }
            if (uiTriggerName == "PlayAnimation")
            {
                // The first PlayAnimation while paused only marks the playback as seen. The second
                // jumps to 56 and, after Resume, gets a transparent block.
                if (m_hasPlayedBack)
                {
                    setToConnectoToApp = true;
                    m_sequencer.SkipTo(56);
                }
                else
                {
                    m_hasPlayedBack = true;
                }
            }
            if (!m_hasPressedSave && uiTriggerName == "Save")
            {
                m_hasPressedSave = true;
            }
            // AnimateButton skips to 24 offline, or to 26 online. Only the online path marks
            // m_hasSkipped, so an offline tap can repeat.
            if (!m_hasSkipped && uiTriggerName == "AnimateButton")
            {
                if (m_offlineMode)
                {
                    m_sequencer.SkipTo(24);
                }
                else
                {
                    m_sequencer.SkipTo(26);
                    setToConnectoToApp = true;
                    m_hasSkipped = true;
                }
            }
            if (uiTriggerName == "Mode1")
            {
                if (!m_hasSkipped)
                {
                    setToConnectoToApp = true;
                    m_hasSkipped = true;
                    m_sequencer.SkipTo(26);
                }
                else
                {
                    m_sequencer.SkipTo(29);
                }
            }

            if (uiTriggerName == "Connected")
            {
                m_hasPassedPauseCondition = true;
                m_hasAcceptedConnection = true;
            }

            CleanUpUIBlock();
            HideArrows();

            // Resume comes after the skips above, so the sequencer continues from the chosen
            // target.
            m_sequencer.Resume();

            // CurrentMode undoes the Resume. It dims at 0.5, pauses, and half a second later Delay
            // calls LimitToAnimateTopButton.
            if (uiTriggerName == "CurrentMode")
            {
                m_hasSkipped = true;
                BlockAroundUI(null, 0.5f);
                StartCoroutine(Delay(0.5f, "AnimateTopButton"));
                m_sequencer.Pause();
            }

            else if (setToConnectoToApp || uiTriggerName == "RecordAudio" || uiTriggerName == "RotateRight")
            {
                CreateTransScreenBlock();
            }
        }
        else
        {
            CleanUpUIBlock();
            HideArrows();
            switch (uiTriggerName)
            {
                case "MeccaSelector(Clone)":
                    // This trigger only skips when the current sequencer is the one named exactly
                    // Sequencer-Tutorial.
                    if(m_sequencer.gameObject.name != "Sequencer-Tutorial")
                    {
                        break;
                    }
                    m_sequencer.SkipTo(13);
                    break;
                case "Connected":
                    m_hasPassedPauseCondition = true;
                    // If the user went offline during the tutorial and later connects, the
                    // sequencer jumps to 26. m_offlineMode stays set.
                    if(ACTIVE && m_offlineMode)
                    {
                        m_sequencer.SkipTo(26);
                    }
                    m_hasAcceptedConnection = true;
                    break;
                case "AnimateButton":
                    if (m_offlineMode)
                    {
                        m_sequencer.SkipTo(24);
                    }
                    else
                    {
                        m_sequencer.SkipTo(26);
                        m_hasSkipped = true;
                        CreateTransScreenBlock();
                    }
                    break;
                case "Mode1":
                    if (!m_hasSkipped)
                    {
                        m_hasSkipped = true;
                        m_sequencer.SkipTo(26);
                        CreateTransScreenBlock();
                    }
                    else
                    {
                        m_sequencer.SkipTo(29);
                    }
                    break;
                case "CurrentMode":
                    m_hasSkipped = true;
                    BlockAroundUI(null, 0.5f);
                    StartCoroutine(Delay(0.5f, "AnimateTopButton"));
                    m_sequencer.Pause();
                    break;
                // Example: the first DraggableButton(Clone) while playing sets m_hasDoneLeftHand
                // and goes to 34. Every later one goes to 54. If the first came while paused, only
                // the flag was set, so the next playing tap goes to 54.
                case "DraggableButton(Clone)":
                    if (!m_hasDoneLeftHand)
                    {
                        m_hasDoneLeftHand = true;
                        m_sequencer.SkipTo(34);
                    }
                    else
                    {
                        m_sequencer.SkipTo(54);
                    }
                    break;
                case "TimelineSlider":
                    m_uiList[4].GetComponent<Slider>().interactable = false;
                    // The first slide jumps to 43. A later slide goes straight to the second play
                    // prompt.
                    if (!m_hasSlideTimeline)
                    {
                        m_hasSlideTimeline = true;
                        m_sequencer.SkipTo(43);
                    }
                    else
                    {
                        m_progressDirectlyToPlay = false;
                        SecondLimitToPlay();
                    }
                    break;
                case "PlayAnimation":
                    if (!m_hasPlayedBack)
                    {
                        m_hasPlayedBack = true;
                        m_sequencer.SkipTo(45);
                    }
                    else
                    {
                        m_sequencer.SkipTo(56);
                        CreateTransScreenBlock();
                    }
                    break;
                case "RecordAudio":
                    m_sequencer.SkipTo(49);
                    CreateTransScreenBlock();
                    break;
                case "RotateRight":
                    m_sequencer.SkipTo(52);
                    CreateTransScreenBlock();
                    break;                
                case "SaveAnimButton":
                    m_sequencer.SkipTo(60);
                    break;
                case "Save":
                    if (!m_hasPressedSave)
                    {
                        m_hasPressedSave = true;
                        m_sequencer.SkipTo(61);
                    }
                    else
                    {
                        m_sequencer.SkipTo(64);
                    }
                    break;

            }
        }
        // During the tutorial, any path that leaves no targeted panel ends with a visible 0.3
        // full-screen dim.
        if(m_blockingPanel == null && ACTIVE)
        {
            CreateScreenBlock();
        }
    }

    /// <summary>
    /// Parents the arrow to the target only to place it in the target's local space, then reparents
    /// it to m_uiRoot, keeping its world pose. Example: 180, 0, 128 puts it 128 local units above
    /// the target's pivot, turned upside down. The arrow does not follow the target afterwards.
    /// </summary>
    private void ShowArrow(RectTransform targetObject, float rotation, float offsetX, float offSetY)
    {
        m_arrow.SetActive(true);
        m_arrow.transform.parent = targetObject;
        var localPosition = Vector3.zero;
        var eulerRotation = Vector3.zero;
        eulerRotation.z = rotation;
        localPosition.x += offsetX;
        localPosition.y += offSetY;
        m_arrow.transform.localPosition = localPosition;
        // eulerAngles is world rotation, so rotation is an absolute z angle, not relative to the
        // target.
        m_arrow.transform.eulerAngles = eulerRotation;
        m_arrow.transform.parent = m_uiRoot;
    }

    private void ShowCurvedArrow(Vector3 aPosition, Vector3 aRotation)
    {
        m_curvedArrow.SetActive(true);
        m_curvedArrow.transform.position = aPosition;
        m_curvedArrow.transform.eulerAngles = aRotation;
    }

    /// <summary>
    /// Does nothing when no particle system is assigned. Every caller here passes the world origin.
    /// </summary>
    private void ShowEffect(Vector3 ePosition)
    {
        if (m_effectObject != null)
        {
            //Particle Effect
            m_effectObject.transform.position = ePosition;
            m_effectObject.gameObject.SetActive(true);
            m_effectObject.Play();
        }

    }

    /// <summary>
    /// Shape 0 uses the square outline and any other value the circle. Placement uses the same
    /// parent trick as ShowArrow, and the size is applied only if the outline has a RectTransform.
    /// </summary>
    private void ShowOutline(RectTransform targetObject, int shape, float offsetX, float offSetY, float width, float height)
    {
        GameObject objectOutline = null;
        //0 == square
        //1 == circle
        if (shape == 0)
        {
            objectOutline = m_outlineSquare;
        }
        else
        {
            objectOutline = m_outlineCircle;
        }
        //set parent
        objectOutline.SetActive(true);
        objectOutline.transform.parent = targetObject;
        var localPosition = Vector3.zero;
        localPosition.x += offsetX;
        localPosition.y += offSetY;
        objectOutline.transform.localPosition = localPosition;
        RectTransform rectTransform = objectOutline.GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            rectTransform.SetWidth(width);
            rectTransform.SetHeight(height);
        }
        objectOutline.transform.parent = m_uiRoot;

    }

    /// <summary>
    /// Each hint object is checked for null on its own, so a missing reference does not stop the
    /// others from hiding.
    /// </summary>
    private void HideArrows()
    {
        if (m_arrow != null)
        {
            m_arrow.SetActive(false);
        }
        if(m_curvedArrow != null)
        {
            m_curvedArrow.SetActive(false);
        }
        if (m_outlineCircle != null)
        {
            m_outlineCircle.SetActive(false);
        }
        if(m_outlineSquare != null)
        {
            m_outlineSquare.SetActive(false);
        }
    }

    public void Pause()
    {
        m_sequencer.Pause();
    }

    public void Resume()
    {
        m_sequencer.Resume();
    }

    /// <summary>
    /// Pauses only until a Connected trigger has set m_hasPassedPauseCondition. Once set, calls
    /// pass through without pausing.
    /// </summary>
    public void ConditionalPause()
    {
        if (!m_hasPassedPauseCondition)
        {
            m_sequencer.Pause();
        }
    }

    public void StartTutorial()
    {
        // PREVENT_INTRO stops the tutorial from starting at all, and the drawer blocker stays
        // untouched.
        if (ScanManager.PREVENT_INTRO)
        {
            return;
        }

        m_drawerBlocker.SetActive(true);
        m_ended = false;
        // When the scan manager's ShowFirstTime returns true, the drawer stays blocked but the
        // sequencer is not played and m_hasPassedPauseCondition is not reset.
        if(m_scan.ShowFirstTime())
        {
            return;
        }

        m_sequencer.Play();
        BlockAroundUI(null, 0.01f);

        m_hasPassedPauseCondition = false;
    }

    public void CompleteTutorial()
    {
        m_uiList[4].GetComponent<Slider>().interactable = true;
        m_scan.BLE.waitingForSequenceFeedback = false;
        // Persisting the flag makes Awake skip the tutorial on later launches unless testTutorial
        // is set.
        PlayerPrefs.SetInt("TUTORIAL_COMPLETE", 1);
        COMPLETE = true;
        ACTIVE = false;

        CleanUpUIBlock();
        HideArrows();

        // The subtitle object is looked up by name, and the text is cleared only if it is found.
        var subtitleUI = GameObject.Find("TutorialSubtitles");

        if(subtitleUI != null)
        {
            subtitleUI.GetComponent<TutorialSubtitleUI>().SetSubtitles(string.Empty);
        }

        m_blankBlocking.SetActive(false);
        audioChecker.StopVO();
        // The tutorial sequencer is deactivated before switching to the Connect sequencer. Unlike
        // SkipTutorial, the new sequencer is not played here.
        m_sequencer.gameObject.SetActive(false);

        m_playedTutorialOnce = true;
        m_drawerBlocker.SetActive(false);

        // Moving this entry to the first sibling draws it beneath the other siblings.
        m_uiList[10].SetAsFirstSibling();
        SwitchSequencer("Connect");
    }

    /// <summary>
    /// Switches to the Connect sequencer and plays it at once. COMPLETE, ACTIVE and PlayerPrefs are
    /// left unchanged.
    /// </summary>
    public void SkipTutorial()
    {
        m_sequencer.Stop();
        audioChecker.StopVO();
        SwitchSequencer("Connect");
        m_sequencer.Play();
        m_uiList[4].GetComponent<Slider>().interactable = true;
    }

    public void StopTutorial()
    {
        m_scan.BLE.waitingForSequenceFeedback = false;
        m_uiList[4].GetComponent<Slider>().interactable = true;
        // Parks the sequencer at 12, hides list entry 10 and runs EndConnection, which opens the
        // bottom slider when online.
        m_sequencer.SkipTo(12);
        audioChecker.StopVO();

        m_uiList[10].gameObject.SetActive(false);
        m_uiList[10].SetAsFirstSibling();
        EndConnection();
    }

    public void RestartTutorial()
    {
        print("restart tutorial?");
        // The sequencer is reactivated before Stop, since CompleteTutorial deactivates it.
        m_sequencer.gameObject.SetActive(true);
        if (m_sequencer.playing)
        {
            m_sequencer.Stop();
        }
        COMPLETE = false;
        ACTIVE = true;
        // The extra BLE disconnect runs only in practice mode or in the editor. The scan manager's
        // own disconnect runs in every case.
        if (m_scan.practiceMode || Application.isEditor)
            BluetoothLE.instance.DisconnectForTutorial();
        m_scan.ClearOutMeccaInfo();
        m_scan.ClickDisconnect();
        m_scan.shownTutorial = false;
        m_offlineMode = false;
        m_hasPlayedBack = false;
        m_hasDoneLeftHand = false;
        m_hasSlideTimeline = false;
        m_hasPressedSave = false;
        m_progressDirectlyToPlay = false;
        m_hasPassedPauseCondition = false;
        m_hasAcceptedConnection = false;
        m_hasSkipped = false;
        m_ended = false;
        m_currentUIPiece = string.Empty;

        m_uiList[4].GetComponent<Slider>().interactable = true;
        // A sequencer whose name does not contain Tutorial (such as Connect after completion) is
        // swapped back before starting.
        if(!m_sequencer.gameObject.name.Contains("Tutorial"))
        {
            SwitchSequencer("Tutorial");
        }
        StartTutorial();
        // StartTutorial can return before playing (PREVENT_INTRO or ShowFirstTime). After a
        // completed run this makes sure playback still starts.
        if(m_playedTutorialOnce)
        {
            m_sequencer.Play();
        }

        CloseBottomSlider();
    }

    public void StartConnection()
    {
        // While preventNextScan is set the call is ignored. Nothing here clears that flag.
        if(preventNextScan)
        {
            return;
        }
        m_ended = false;
        m_offlineMode = false;
        m_drawerBlocker.SetActive(true);
    }

    public void EndConnection()
    {
        // The drawer blocker is lowered on every call. The rest runs only once until m_ended is
        // cleared.
        m_drawerBlocker.SetActive(false);
        if(m_ended)
        {
            return;
        }

        if(!m_offlineMode)
        {
            OpenBottomSlider();
        }

        m_ended = true;

        m_scan.BLE.waitingForSequenceFeedback = false;
        CleanUpUIBlock();
    }

    public void ResetEnded()
    {
        m_ended = false;
    }

    public void BlockForOldApp()
    {
        m_drawerBlocker.SetActive(true);
        // GameObject.Find only returns active objects, so a skip button that is already hidden is
        // simply not found.
        var skipButton = GameObject.Find("Tutorial-SkipButton");
        if(skipButton != null)
        {
            skipButton.SetActive(false);
        }
    }

    public void BlockForConnection(bool block)
    {
        m_drawerBlocker.SetActive(block);
        // Whatever block is, an open bottom menu gets toggled shut.
        if(!m_bottomMenu.closed)
        {
            m_bottomMenu.ToggleClicked();
        }
    }

    public void AutoRobotScan()
    {
        // Starts a scan, flags the BLE layer to wait for sequence feedback and pauses until a
        // Connected trigger arrives.
        m_scan.ClickScan();
        m_scan.BLE.waitingForSequenceFeedback = true;
        m_hasPassedPauseCondition = false;
        Pause();
    }

    /// <summary>
    /// Waits 0.2 s so a voice line can start, then polls each frame until audioChecker stops
    /// talking before blocking around obj. m_keepArrowsOn is cleared only after BlockAroundUI, so
    /// the hint survives this block and is hidden by the next cleanup. Overlapping calls are not
    /// cancelled.
    /// </summary>
    IEnumerator WaitForAudio(Transform obj, float opacity)
    {
        yield return new WaitForSeconds(0.2f);
        while (audioChecker.talking)
        {
            yield return null;
        }

        BlockAroundUI(obj, opacity);
        m_keepArrowsOn = false;
    }

    IEnumerator Delay(float num, string resume)
    {
        yield return new WaitForSeconds(num);
        // Only the AnimateTopButton key does anything. Any other string just waits.
        if(resume == "AnimateTopButton")
        {
            LimitToAnimateTopButton();
        }
    }

    public void LimitToRobotConnect()
    {
        StartCoroutine(WaitForAudio(m_meccButton, 0.03f));
    }

    public void PointToRobotConnect(GameObject robotConnectButton)
    {
        // Does nothing while a piece whose name contains Mecca is highlighted. Otherwise it
        // resumes even when the tutorial is not active, but shows the arrow and keeps m_meccButton
        // only during the tutorial.
        if(!m_currentUIPiece.Contains("Mecca"))
        {
            m_sequencer.Resume();
            if (ACTIVE)
            {
                m_meccButton = robotConnectButton.GetComponent<Transform>().parent.parent.GetComponent<RectTransform>();
                ShowArrow(robotConnectButton.GetComponent<RectTransform>(), 90, 410, -30);
                m_keepArrowsOn = true;
            }
        }
    }

    public void TriggerRobotIntro()
    {
        m_scan.BLE.SendAwake();
    }

    public void LimitToOfflineModeButton()
    {
        // Alpha 0 makes the panel invisible while it still covers everything but this entry.
        BlockAroundUI(m_uiList[10], 0);
    }

    public void LimitToSkipButton()
    {
        BlockAroundUI(m_uiList[14], 0);
    }

    public void PointToOfflineShortButton()
    {
        // Setting m_keepArrowsOn first lets the dim below run CleanUpUIBlock without hiding the
        // arrow and outline shown after it.
        m_keepArrowsOn = true;
        BlockAroundUI(null, 0.5f);
        ShowArrow(m_uiList[11] as RectTransform, 180, 0, 128);
        ShowOutline(m_uiList[11] as RectTransform, 0, 0, 5, 135, 125);
    }

    public void LimitToOfflineShortButton()
    {
        StartCoroutine(WaitForAudio(m_uiList[11], 0.03f));
    }

    public void PointToAnimateButton()
    {
        m_keepArrowsOn = true;
        BlockAroundUI(null, 0.2f);
        ShowArrow(m_uiList[0] as RectTransform, 180, 0, 128);
        ShowOutline(m_uiList[0] as RectTransform, 0, 0, 5, 165, 165);
    }

    public void LimitToAnimateButton()
    {
        if (ACTIVE)
        {
            StartCoroutine(WaitForAudio(m_uiList[0], 0.03f));
        }
    }

    public void LimitToModeButton()
    {
        m_keepArrowsOn = true;
        BlockAroundUI(null, 0.5f);
        // The parent is moved last after BlockAroundUI raised the blank blocker, so this later
        // reordering decides the draw order.
        m_uiList[1].parent.SetAsLastSibling();
        ShowArrow(m_uiList[1] as RectTransform, 0, -90, -220);
        ShowOutline(m_uiList[1] as RectTransform, 1, -92, -90, 165, 165);
        StartCoroutine(WaitForAudio(m_uiList[1], 0.5f));
    }

    public void LimitToAnimateTopButton()
    {
        m_keepArrowsOn = true;
        m_uiList[1].parent.SetAsLastSibling();
        ShowArrow(m_uiList[2] as RectTransform, 0, 0, -120);
        ShowOutline(m_uiList[2] as RectTransform, 1, 0, 0, 130, 130);
        StartCoroutine(WaitForAudio(m_uiList[2], 0.03f));
    }

    /// <summary>
    /// Only active DraggableButtons are found, and the first whose effectorName contains Left is
    /// used. With none, no block or hint appears.
    /// </summary>
    public void PointToLeftDrag()
    {
        DraggableButton[] buttons = FindObjectsOfType<DraggableButton>();
        foreach (var button in buttons)
        {
            if (button.effectorName.Contains("Left"))
            {
                m_keepArrowsOn = true;
                BlockAroundUI(null, 0.6f);
                button.GetComponent<Transform>().parent.SetAsLastSibling();
                ShowArrow(button.GetComponent<RectTransform>(), 90, 90, 0);
                ShowOutline(button.GetComponent<RectTransform>(), 1, 0, 0, 90, 90);
                break;
            }
        }
    }

    public void LimitToLeftDrag()
    {
        DraggableButton[] buttons = FindObjectsOfType<DraggableButton>();
        foreach (var button in buttons)
        {
            if (button.effectorName.Contains("Left"))
            {
                StartCoroutine(WaitForAudio(button.GetComponent<Transform>(), 0.03f));
                break;
            }
        }
    }

    /// <summary>
    /// Leaves three blockers up together: a panel around entry 3, a timeline panel around the
    /// now-interactable slider, and the blank blocker switched on again at the end.
    /// </summary>
    public void DisableRecordUI()
    {
        BlockAroundUI(m_uiList[3], 0.3f);
        m_uiList[4].GetComponent<Slider>().interactable = true; 
        BlockAroundTimelineUI(m_uiList[4], 0.01f);
        ShowTimeline();
        m_blankBlocking.SetActive(true);
    }

    public void DisableRecordUIHidden()
    {
        BlockAroundUI(m_uiList[3], 0.01f);
        // Flags the next paused TimelineSlider trigger to jump straight to SecondLimitToPlay.
        m_progressDirectlyToPlay = true;
        PointToSlider();
        HighlightSlider();
    }

    public void EnableRecordUI()
    {
        CleanUpUIBlock();
    }

    public void PointToSlider()
    {
        m_keepArrowsOn = true;
        BlockAroundUI(null, 0.5f);
        ShowArrow(m_uiList[12] as RectTransform, 180, 0, 120);
        ShowOutline(m_uiList[12] as RectTransform, 0, 0, 0, 90, 185);
    }

    public void HighlightSlider()
    {
        m_uiList[4].GetComponent<Slider>().interactable = true;
        StartCoroutine(WaitForAudio(m_uiList[4], 0.03f));
    }

    public void ShowSliderDirection()
    {
        // HideArrows also hides outlines, so only the sideways arrow remains.
        HideArrows();
        ShowArrow(m_uiList[12] as RectTransform, 90, -80, 0);
    }

    public void ShowTimeline()
    {
        ShowArrow(m_uiList[3] as RectTransform, 180, 0, 120);
    }

    public void PointToPlayButton()
    {
        m_keepArrowsOn = true;
        BlockAroundUI(null, 0.5f);
        ShowArrow(m_uiList[5] as RectTransform, 180, 0, 120);
        ShowOutline(m_uiList[5] as RectTransform, 1, 0, 5, 165, 165);
    }

    public void LimitToPlayButton()
    {
        EnableRecordUI();
        StartCoroutine(WaitForAudio(m_uiList[5], 0.03f));
    }

    public void PointToRecordButton()
    {
        m_keepArrowsOn = true;
        BlockAroundUI(null, 0.5f);
        ShowArrow(m_uiList[6] as RectTransform, 180, 0, 120);
        ShowOutline(m_uiList[6] as RectTransform, 1, 0, 5, 165, 165);
    }

    public void LimitToRecordButton()
    {
        StartCoroutine(WaitForAudio(m_uiList[6], 0.03f));
    }

    public void PointToRightRotate()
    {
        m_keepArrowsOn = true;
        // The grandparent is raised so the rotate control draws above its surroundings. No block
        // is created here.
        m_uiList[7].parent.parent.SetAsLastSibling();
        ShowArrow(m_uiList[7] as RectTransform, 0, -50, -90);
    }

    public void LimitToRightRotate()
    {
        StartCoroutine(WaitForAudio(m_uiList[7], 0.01f));
    }

    public void LimitToRightDrag()
    {
        DraggableButton[] buttons = FindObjectsOfType<DraggableButton>();
        foreach (var button in buttons)
        {
            if (button.effectorName.Contains("Right"))
            {
                m_keepArrowsOn = true;
                // The full-screen dim covers the wait for audio. WaitForAudio then swaps it for a
                // targeted block, and m_keepArrowsOn keeps the arrow through both.
                BlockAroundUI(null, 0.5f);
                StartCoroutine(WaitForAudio(button.GetComponent<Transform>(), 0.01f));
                button.GetComponent<Transform>().parent.SetAsLastSibling();
                ShowArrow(button.GetComponent<RectTransform>(), 270, -90, 0);
                ShowOutline(button.GetComponent<RectTransform>(), 1, 0, 0, 90, 90);
                break;
            }
        }
    }

    public void PointToSecondPlay()
    {
        HideArrows();
        m_keepArrowsOn = true;
        ShowArrow(m_uiList[5] as RectTransform, 180, 0, 120);
        ShowOutline(m_uiList[5] as RectTransform, 1, 0, 5, 165, 165);
        // Shows the play hint without any block and pauses the sequencer.
        Pause();
    }

    public void SecondLimitToPlay()
    {
        // Clears every block and old arrow before setting m_keepArrowsOn. Then it repeats
        // PointToPlayButton and LimitToPlayButton in one call and pauses.
        EnableRecordUI();
        HideArrows();
        m_keepArrowsOn = true;
        BlockAroundUI(null, 0.5f);
        ShowArrow(m_uiList[5] as RectTransform, 180, 0, 120);
        ShowOutline(m_uiList[5] as RectTransform, 1, 0, 5, 165, 165);
        StartCoroutine(WaitForAudio(m_uiList[5], 0.03f));
        Pause();
    }

    public void LimitToFileMenu()
    {
        m_keepArrowsOn = true;
        BlockAroundUI(null, 0.5f);
        ShowArrow(m_uiList[8] as RectTransform, 90, 165, 0);
        ShowOutline(m_uiList[8] as RectTransform, 0, 50, 0, 165, 115);
        StartCoroutine(WaitForAudio(m_uiList[8], 0.5f));
    }

    public void LimitToSaveOpen()
    {
        m_keepArrowsOn = true;
        m_uiList[9].parent.parent.SetAsLastSibling();
        ShowArrow(m_uiList[9] as RectTransform, 0, 0, -128);
        ShowOutline(m_uiList[9] as RectTransform, 0, 0, 0, 165, 165);
        // Runs after the arrow and outline are shown, which is why m_keepArrowsOn is set first.
        // Otherwise CleanUpUIBlock would hide them.
        BlockAroundUI(null, 0.5f);
        StartCoroutine(WaitForAudio(m_uiList[9], 0.03f));
    }

    public void LimitToSaveInteraction()
    {
        // The save close button stays disabled until CloseSaveAndOpenBottomSlider enables it
        // again.
        m_saveCloseButton.interactable = false;
        BlockAroundUI(m_uiList[16], 0);
        Pause();
    }

    public void CloseSaveAndOpenBottomSlider()
    {
        m_saveCloseButton.interactable = true;
        m_saveSlideOut.HideMenu();
        m_bottomMenu.ToggleClicked();
        CreateTransScreenBlock();
        ShowEffect(Vector3.zero);
    }

    public void ShowBottomSlider()
    {
        m_uiList[4].GetComponent<Slider>().interactable = true;
        m_bottomMenu.gameObject.SetActive(true);
        // During the tutorial the menu object is only activated. Outside it, the menu is also
        // shown.
        if(!ACTIVE)
            m_bottomMenu.Show(true);
    }

    public void OpenBottomSlider()
    {
        m_uiList[4].GetComponent<Slider>().interactable = true;
        m_bottomMenu.gameObject.SetActive(true);
        // The menu is toggled only when closed, so repeated calls do not close it again.
        if(m_bottomMenu.closed)
        {
            m_bottomMenu.Show(true);
            m_bottomMenu.ToggleClicked();
        }
    }

    public void CloseBottomSlider()
    {
        if(!m_bottomMenu.closed)
        {
            m_bottomMenu.ToggleClicked();
        }
    }

    public void ActivateBottomButtons()
    {
        // Entries 17 to 20 must each carry a Button, or GetComponent returns null here.
        m_uiList[17].GetComponent<Button>().interactable = true;
        m_uiList[18].GetComponent<Button>().interactable = true;
        m_uiList[19].GetComponent<Button>().interactable = true;
        m_uiList[20].GetComponent<Button>().interactable = true;
    }

    public void DisconnectButton(string message)
    {
        // Show makes the disconnect control visible but not clickable. Enable makes it clickable
        // one second later, only if a device is connected at call time. Any other message is
        // ignored.
        if(message == "Show")
        {
            m_uiList[21].gameObject.SetActive(true);
            m_uiList[21].gameObject.GetComponentInChildren<Button>().interactable = false;
        }
        else if(message == "Enable")
        {
            if(m_scan.BLE.IsDeviceConnected())
            {
                StartCoroutine(ButtonEnableDelay(m_uiList[21], true, 1f));
            }
        }
    }

    IEnumerator ButtonEnableDelay(Transform obj, bool toggle, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The object is activated before the child lookup, so the child Button is found once the
        // delay has passed.
        obj.gameObject.SetActive(toggle);
        obj.gameObject.GetComponentInChildren<Button>().interactable = true;
    }

    public void OnMultipleMeccDetect()
    {
        StartCoroutine(TweenCoach());
    }

    /// <summary>
    /// Moves the coach toward x = -2000 over 0.5 s with smoothstep easing t*t*(3-2t). For example,
    /// at 0.125 s t is 0.25, giving 0.15625 of the way, and at 0.25 s t is 0.5, giving 0.5.
    /// </summary>
    IEnumerator TweenCoach()
    {
        float elapsedTime = 0;
        Vector3 actorStart = m_coach.transform.position;
        Vector3 actorEnd = new Vector3(-2000, 0.275f, -1.54f);
        while (elapsedTime < 0.5f)
        {
            var lerpedTime = elapsedTime / 0.5f;
            lerpedTime = lerpedTime * lerpedTime * (3 - 2 * lerpedTime);
            m_coach.transform.position = Vector3.Lerp(actorStart, actorEnd, lerpedTime);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    public void SetMicPopup(GameObject popup)
    {
        // Update hides this popup and drops the reference once the sequencer passes frame 50.
        m_micPopup = popup;
    }

}
