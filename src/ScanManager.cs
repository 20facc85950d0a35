/*
 * Drives the robot pairing screen: it scans for nearby robots, lists them as buttons, connects,
 * checks app and firmware status, and hands off to other pages. Discovery runs from the BLE
 * callbacks wired in OnEnable, through AddMecca, to the detected event, which builds a list
 * button. Choosing a button calls ClickConnect, and the BLE data callback reaches
 * UpdateConnectInfo, which fires the connected event. OnConnectToPelrolix then starts the firmware
 * check; ProcessFirmwareCheck and ContinueFirmwareChecking may stop on a version dialog, and
 * ContinueConnectFlow ends with the component check. In the editor, coroutines produce fake robots
 * and connections instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public class ScanManager : PanelWrapper 
{
	public BluetoothLE BLE;
    public ScriptControl largeSC;
    public ScriptControl smallSC;
	public ScanButton scanButton;
	public ConnectButton connectButton;
	public GameObject disconnectButton;
	public LEDCascade cascade;
	public PanelWrapper meccaList;
	public GameObject meccaButtonPrefab;
	public StatusGroup statusGroup;
	public ModeSelectButtons modeButtons;
    
    public Animator panelAnimator;
    public ModalDialog offlineDialog;
    [SerializeField] private ModalDialog droneWarningDialog;
    private PageManagerSingleton pageMgr;
    public GameObject buttonGlint;
    public SimpleSequencer sequencer;
    private bool isStateSet;
    private PageManagerSingleton.PAGE _practicePage;
    public bool practiceMode;
	/// <summary>
	/// Last firmware status from ProcessFirmwareCheck, read by ContinueFirmwareChecking; it starts
	/// at 300, which that method turns into no dialog unless the language does not match.
	/// </summary>
	private int m_firmStatus = 300;
    public bool shownTutorial = false;
    private bool m_movedCoach;
    private float m_triggerAutoConnect;
    public AlertDialog alertDialog;
    /// <summary>
    /// Set once the firmware stage has run; while it is set, later connects skip the server or file
    /// check. RestartScan clears it.
    /// </summary>
    private bool m_checkedFirm;
	public AppVersionDialog appVersion;
	public GameObject serverConnecting;
	/// <summary>
	/// Set by RestartScan so that the Disconnected callback caused by its own BLE.Disconnect
	/// returns before the lost-connection handling; that callback clears it again.
	/// </summary>
	private bool m_pausedForRescan;
    public bool tutorialDroneSwitch;
    /// <summary>
    /// Static, so it is shared by all instances. While true, Disconnected keeps the list, the scan
    /// and running coroutines and fires no disconnect event, and ClickScan keeps the current list.
    /// ContinueConnectFlow and ContinueFirstTimeFlow clear it.
    /// </summary>
    public static bool ignoreDisconnect;
	/// <summary>
	/// Static flag set in InitializePanel when the app is out of date; OnEnable then blocks the
	/// tutorial instead of running the scan sequence.
	/// </summary>
	public static bool PREVENT_INTRO = false;

	public bool debugMode;

	public GameObject tutorialOfflineButton;

	/// <summary>
	/// Subscribes to the page manager's detected and connected events, which the rest of this class
	/// fires and handles. When FirmwareManager is offline, its app message is 100 and its stored
	/// app version equals this bundle's, the out-of-date dialog opens and PREVENT_INTRO is set.
	/// </summary>
	protected override void InitializePanel() {
		scanButton.AddListener(ClickScan);
		connectButton.AddListener(ClickConnect);

		pageMgr = PageManagerSingleton.Instance;
		pageMgr.pelrolixDetectedEvent.AddListener(OnDetectPelrolix);
		pageMgr.pelrolixConnectedEvent.AddListener(OnConnectToPelrolix);

		_practicePage = PageManagerSingleton.PAGE.SCAN;

		if(!FirmwareManager.instance.connected && FirmwareManager.instance.AppMessage() == 100 && FirmwareManager.instance.CurrentAppVersion() == CurrentBundleVersion.version) {
			PREVENT_INTRO = true;
			if(TutorialManager.instance != null) TutorialManager.instance.forceAllowClicks = true;
			appVersion.ShowOutOfDate();
		}
	}

	/// <summary>
	/// Builds one list button per detection event. The first detection after shownTutorial is
	/// cleared points the tutorial at that button. The next detection triggers the multiple-robot
	/// tutorial step, and m_movedCoach limits that step to once for the life of the component.
	/// </summary>
	private void OnDetectPelrolix(PelrolixConfig noid) {
		GameObject mecca = (GameObject) Instantiate(meccaButtonPrefab);
        MeccaSelectButton btn = mecca.GetComponent<MeccaSelectButton>();
        btn.SetData(noid);
		btn.scanManager = this;
		meccaList.AddToLayoutGroup(mecca);

        if (!shownTutorial)
        {
            shownTutorial = true;
            TutorialManager.instance.PointToRobotConnect(btn.gameObject);
        }
        else
        {
            if (!m_movedCoach)
            {
                m_movedCoach = true;
                TutorialManager.instance.OnMultipleMeccDetect();
            }
        }
    }

	/// <summary>
	/// Called from a list button: it swaps the scan button for the connect button, loads the chosen
	/// robot into it and starts connecting right away.
	/// </summary>
	public void OnClickPelrolixButton(PelrolixConfig noid) {
		scanButton.Active = false;
		connectButton.Active = true;
		connectButton.SetData(noid);
		ClickConnect();

        TutorialManager.instance.ProgressToNext("MeccaSelector(Clone)");
	}

	/// <summary>
	/// Returns the screen to its idle scan state; StopAllCoroutines also ends the editor's fake
	/// scan and connect coroutines.
	/// </summary>
	public void StopScan() {
		BLE.StopScan();
		statusGroup.ShowPelrolixInfo(null);
		statusGroup.Show(false);
		meccaList.ClearLayoutGroup();
		scanButton.Active = true;
		scanButton.Interactable = true;
		connectButton.Active = false;
		buttonGlint.SetActive(true);
		cascade.Play(false);
		this.StopAllCoroutines();
	}

	// Page wants to clear all pertinent info.
	public void ClearOutMeccaInfo() {
		if(pageMgr != null) pageMgr.currentPelrolix = null;
		connectButton.SetData(null);
		statusGroup.ShowPelrolixInfo(null);
	}

	/// <summary>
	/// Handler for the connected event, which UpdateConnectInfo, FakeConnecting,
	/// UpdateRobotPageInfo and practice mode fire. It re-enables the connect button that
	/// ClickConnect locked. On connect it relabels the button and points it at ClickDisconnect,
	/// using the literal label when the translation is empty. It then picks the next step: practice
	/// mode advances the tutorial directly, already checked firmware goes to the component check,
	/// and otherwise the firmware is checked against the server when FirmwareManager is connected
	/// or against the local file when not.
	/// </summary>
	private void OnConnectToPelrolix(bool connect, PelrolixConfig noid) {

		connectButton.Interactable = true;

		if(connect) {
			connectButton.SetData(noid);
			scanButton.Active = false;
			connectButton.Active = true;
			cascade.Play(false);
            var connectText = ScriptLocalization.Get("Disconnect");
            connectText = connectText.Length > 0 ? connectText : "Disconnect";
            connectButton.connectLabel.text = connectText;
			connectButton.AddListener(ClickDisconnect);
			statusGroup.ShowPelrolixInfo(noid);
			UpdateConnectText();
			statusGroup.BatteryLevel = BLE.getBatteryLevel();
			BLE.StopScan();

			// check for firmware or do the same thing after
			if(!TutorialManager.ACTIVE) {
				// Outside the tutorial, OTHER and G16DRONE models first show the drone warning,
				// and the firmware check only starts from FinishConnection when that dialog
				// succeeds. The cast requires the serialized warning dialog to be a
				// ConnectToDroneMeccDialog.
				if(noid.model == PelrolixConfig.MODEL.OTHER || noid.model == PelrolixConfig.MODEL.G16DRONE) {
					ConnectToDroneMeccDialog drone = (ConnectToDroneMeccDialog) DisplayDroneWarning();
                    drone.dialogSuccess.AddListener(FinishConnection);
				}
				else {
				
				// Practice mode has no real firmware to check; once the firmware was checked this
				// session it is not asked again, and the connect flow goes on to the module check.
				if(practiceMode) {
                        TutorialManager.instance.ProgressToNext("Connected");
				}
				else if(m_checkedFirm) {
					ContinueConnectFlow();
				}
				else {
					if(FirmwareManager.instance.connected) {
						serverConnecting.SetActive(true);
						FirmwareManager.instance.CheckFirmware(ProcessFirmwareCheck); // check the server 
					} else {
						FirmwareManager.instance.CheckOfflineFirmware(ProcessFirmwareCheck); // or the file, depending on connection
					}
				}

				}
			} else { 
				// Inside the tutorial the drone warning is skipped and the component check runs
				// here inline rather than through ContinueConnectFlow, so ignoreDisconnect and
				// forceAllowClicks keep their values.
				if(practiceMode) {
                    TutorialManager.instance.ProgressToNext("Connected");	
				}
				else if(m_checkedFirm) {
						if(ErrorManager.instance.CheckForComponentError()) {
                            TutorialManager.instance.ProgressToNext("Connected");
						}
						else {
							ProcessComponentError();
						}
				}
				else {
					if(FirmwareManager.instance.connected) {
						serverConnecting.SetActive(true);
						FirmwareManager.instance.CheckFirmware(ProcessFirmwareCheck); // check the server 
					} else {
						FirmwareManager.instance.CheckOfflineFirmware(ProcessFirmwareCheck); // or the file, depending on connection
					}
				}
			}
			this.StopAllCoroutines(); // <- stop looking for pelrolixs 
		}
		else {
			// A false event, as Disconnected fires, puts the screen back into its scan state.
			statusGroup.ShowPelrolixInfo(null);
			statusGroup.Show(false);
			meccaList.ClearLayoutGroup();
			scanButton.Active = true;
			scanButton.Interactable = true;
			connectButton.Active = false;
			buttonGlint.SetActive(true);
		}
	}

	// process connect flow with info we finally have
	private void ProcessFirmwareCheck(int appStatus, bool appUpdate, int firmStatus, bool firmUpdate) {
		// Callback for both firmware checks. It first reports the robot type and firmware version,
		// then maps appStatus to a dialog: -100, -200, -300, 100 and 200 each open their own
		// dialog on appVersion, while 300 and any other value open none.
		serverConnecting.SetActive(false); 
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		string noidType = string.Empty;
		// Robot types outside these six leave the reported type empty.
		switch(BLE.robotType) {
		case (int)BluetoothLE.ROBOT_TYPE.DRONE:
		case (int)BluetoothLE.ROBOT_TYPE.G16DRONE:
			noidType = "drone"; break;
		case (int)BluetoothLE.ROBOT_TYPE.SMALL_ZIPPED:
			noidType = "G15 Small";  break;
		case (int)BluetoothLE.ROBOT_TYPE.TALL_ZIPPED:
			noidType = "G15 Tall"; break;
		case (int)BluetoothLE.ROBOT_TYPE.SMALL_ZIPPED_G16:
			noidType = "G16 Small"; break;
		case (int)BluetoothLE.ROBOT_TYPE.TALL_ZIPPED_G16:
			noidType = "G16 Tall";  break;
		}

		parameters.Add("Pelrolix", noidType);
		// Version built as status[1] "." status[3]; for example, entries 2 and 5 give "2.5".
		string noidFirmeware = BLE.status[1] + "." + BLE.status[3];
		parameters.Add("Firmeware Version", noidFirmeware);
		SwrveManager.Instance.SendEvent("Pairing|Connect|Connect", parameters);

		// Debug mode forces app status 300 and firmware status 100, so no app dialog opens and
		// ContinueFirmwareChecking then shows the firmware out-of-date dialog.
		if(debugMode) {
			firmStatus = 100; // debug out of date firmware info 
			appStatus = 300;
			Debug.Log("AppFirm: " + appStatus + " : " + firmStatus);
		}

		// record the firmware for component checks
		m_firmStatus = firmStatus;
		if(appStatus == -100) {
			appVersion.ShowNeedFirstConnection();
		} else if(appStatus == -200) {
			appVersion.ShowNeedUpdateConnection();
		} else if(appStatus == -300) {
			appVersion.ShowServerError();
		} else if(appStatus == 100) {
			appVersion.ShowOutOfDate();
		} else if(appStatus == 200) {
			appVersion.ShowAppWarning();
		} else if(appStatus == 300) {
			// good to go
		}

		// If one of the dialogs above opened, the flow stops here with clicks forced on; only
		// without a dialog does it go on to the firmware stage.
		if(appVersion.gameObject.activeSelf) {
			TutorialManager.instance.forceAllowClicks = true;
		}
		else {
			ContinueFirmwareChecking();
		}
	}

	/// <summary>
	/// Second stage: maps m_firmStatus to a dialog (400 no language, 300 with a language mismatch,
	/// 100 out of date, 200 warning). m_checkedFirm is set even when a dialog opens, so the next
	/// connect skips the check. As in the app stage, the flow reaches ContinueConnectFlow here only
	/// when no dialog is showing.
	/// </summary>
	public void ContinueFirmwareChecking() {
		// do firmware check 
        if (m_firmStatus == 400)
        {
            appVersion.ShowNoLanguage();
        }
		else if(m_firmStatus == 300 && !FirmwareManager.instance.languageMatch) {
			appVersion.ShowLanguageMismatch();
		}
		else if(m_firmStatus == 100) {
			appVersion.ShowFirmwareOutOfDate();
		} else if(m_firmStatus == 200) {
			appVersion.ShowFirmwareWarning();
		}

		m_checkedFirm = true;

		if(appVersion.gameObject.activeSelf) {
			TutorialManager.instance.forceAllowClicks = true;
		}
		else {
			ContinueConnectFlow();
		}
	}

	public bool ShowFirstTime() {
		return appVersion.ShowFirstTime();
	}

	/// <summary>
	/// Clears the rescan flag and the forced clicks before starting the tutorial, as
	/// ContinueConnectFlow does before its component check.
	/// </summary>
	public void ContinueFirstTimeFlow() {
		ignoreDisconnect = false;
		TutorialManager.instance.forceAllowClicks = false;
		TutorialManager.instance.StartTutorial(); // proceed to instructions screen
	}

	/// <summary>
	/// Final stage: clears ignoreDisconnect and the forced clicks, then advances the tutorial to
	/// Connected, or waits on the component error callback when CheckForComponentError returns
	/// false.
	/// </summary>
	public void ContinueConnectFlow() {
		ignoreDisconnect = false;
		TutorialManager.instance.forceAllowClicks = false;

		if(ErrorManager.instance.CheckForComponentError()) {
			TutorialManager.instance.ProgressToNext("Connected");
		}
		else {
			ProcessComponentError();
		}
	}

	public void SendToAppStore() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.norrozo.pelrolixrobot");
		TutorialManager.instance.forceAllowClicks = true; // <- never off, hwatever
		Application.Quit();
	}

	public void QuitApp() {
		Application.Quit();
	}

	/// <summary>
	/// Restarts the scan in case user has issues.
	/// </summary>
	public void RestartScan() {
		// prevent manual scanner issues
		TutorialManager.instance.forceAllowClicks = false;
		ErrorManager.instance.HideComponentError();
		// These flags are set before BLE.Disconnect, so its Disconnected callback neither clears
		// the new scan nor runs the lost-connection outro.
		m_pausedForRescan = true;
		ignoreDisconnect = true;
		TutorialManager.CONNECTING = false;


		statusGroup.ShowPelrolixInfo(null);
		statusGroup.Show(false);
		meccaList.ClearLayoutGroup();
		BLE.Disconnect();
		// ClickScan starts the new scan; with ignoreDisconnect set, it does not clear the list a
		// second time.
		ClickScan();
        BLE.waitingForSequenceFeedback = false;
        TutorialManager.instance.SetToRescan();
        if (pageMgr != null) { pageMgr.currentPelrolix = null; }
		// Clearing these makes the next connect run the firmware check again and leave practice
		// mode.
		m_checkedFirm = false;
		practiceMode = false;

		tutorialOfflineButton.SetActive(true);

		if(TutorialManager.ACTIVE) {
			TutorialManager.instance.forceAllowClicks = true;
		}
	}

	/// <summary>
	/// Forces clicks on and hands CompleteConnectFlow to ErrorManager as the callback that finishes
	/// the connect flow after the component error.
	/// </summary>
	private void ProcessComponentError() {
		TutorialManager.instance.forceAllowClicks = true; // <- FOR NOW BY REQUEST
		ErrorManager.instance.SetErrorCallback(CompleteConnectFlow);
	}

	private void CompleteConnectFlow() {
		TutorialManager.instance.forceAllowClicks = false;
        TutorialManager.instance.ProgressToNext("Connected");
	}

	// Show text indicating who we're connected to.
	private void UpdateConnectText() {
		// The status text follows the BLE connect state; only the DRONE type then overrides it,
		// not G16DRONE.
		statusGroup.Status = (null != BLE && BLE.getConnectState() ?  ScriptLocalization.Get("CONNECT_CONNECTED") : ScriptLocalization.Get("CONNECT_OFFLINEMODE")); 
		if(BLE.robotType == (int)BluetoothLE.ROBOT_TYPE.DRONE) {
			statusGroup.Status = ScriptLocalization.Get("CONNECT_DRONEMODE");
		}
	}

    /// <summary>
    /// Success handler for the drone warning dialog. Practice mode finishes at once. Otherwise the
    /// firmware check runs the same way as in OnConnectToPelrolix, and when firmware was already
    /// checked TutorialManager.CONNECTING is set first.
    /// </summary>
    private void FinishConnection(bool arg1, object arg2)
    {
        if (practiceMode)
        {
            print("practice check");
            CompleteConnectFlow();
        }
        else
        {
            if (m_checkedFirm)
            {
                TutorialManager.CONNECTING = true;
            }

            if (FirmwareManager.instance.connected)
            {
                print("server connecting");
                serverConnecting.SetActive(true);
                FirmwareManager.instance.CheckFirmware(ProcessFirmwareCheck); // check the server 
            }
            else
            {
                print("check offline firm");
                FirmwareManager.instance.CheckOfflineFirmware(ProcessFirmwareCheck); // or the file, depending on connection
            }
        }
    }

    /// <summary>
    /// Removing all listeners first leaves each mode button with only these handlers.
    /// </summary>
    void Start() {
		// be sure to remove all listeners 
		modeButtons.animateButton.onClick.RemoveAllListeners();
		modeButtons.animateButton.onClick.AddListener(ClickAnimateTab);

		modeButtons.behaviorButton.onClick.RemoveAllListeners();
        modeButtons.behaviorButton.onClick.AddListener(ClickBehaviorTab);
        TutorialManager.instance.ShowBottomSlider();
    }

	// when the page does a restore, override all attempts to de-active open studio,
	//  because we got here through it in the first place.
	public override void Restore() {
		Interactable = true;
	}

	public void MakeInteractable() {
		Interactable = true;
	}

	/// <summary>
	/// Showing only activates the panel. Hiding drops interactivity during the fade, except while
	/// the tutorial is active. In both cases the animator's hidden flag follows visible.
	/// </summary>
	public override void Show(bool visible) {
		if(visible) {
			if(!Active) {
			Active = true;
			}
		} else {
			// starting do busy work so we don't get tapped during fade out
			Interactable = false;

			if(TutorialManager.ACTIVE)
			{
                Interactable = true;
			}
		}
		panelAnimator.SetBool(PanelWrapper.IS_HIDDEN, !visible);
	}

	/// <summary>
	/// The bottom drawer is always shown, but the panel itself is disabled only outside the
	/// tutorial.
	/// </summary>
	protected override void Disable() {
        pageMgr.ShowBottomDrawer(true);
        if (!TutorialManager.ACTIVE)
        {
            base.Disable();
        }
	}

	/// <summary>
	/// A SCAN destination opens directly without the hide animation; any other destination first
	/// hides this panel, the status group and the list. Both paths reset _practicePage.
	/// </summary>
	public void Outro(PageManagerSingleton.PAGE destination) {
		// clear out practice mode flag
		_practicePage = PageManagerSingleton.PAGE.SCAN;

		if(destination == PageManagerSingleton.PAGE.SCAN) {
			pageMgr.OpenPage(destination);
			return;
		}

		// start outro
		panelAnimator.SetBool(PanelWrapper.IS_HIDDEN, true);
		statusGroup.Show(false);
		meccaList.Show(false);
		pageMgr.ShowBottomDrawer(true);

		// commence
		pageMgr.OpenPage(destination);
	}

	private void CallPage(string button) {
		print (button);
	}

	private void ClickAnimateTab() {
		ClickPracticeTab(PageManagerSingleton.PAGE.ANIMATE);
	}

	private void ClickMocapTab() {
		ClickPracticeTab(PageManagerSingleton.PAGE.MOCAP);
	}

	private void ClickBehaviorTab() {
		ClickPracticeTab(PageManagerSingleton.PAGE.BEHAVIOR);
	}

	/// <summary>
	/// Ignores taps while a connection is in progress or connected without data yet. When connected
	/// it goes straight to the target page; otherwise the target is kept in _practicePage and the
	/// offline dialog offers practice mode.
	/// </summary>
	private void ClickPracticeTab(PageManagerSingleton.PAGE pageTarget) {

		if(null != BLE) {
			if(BLE.getConnecting() || (BLE.getConnectState() && !BLE.getConnectDataState())) {
				return; // <- we are still trying to connect, clear out
			}
		}

		this.StopAllCoroutines();

		if (pageMgr.Connected || BLE.getConnectState()) {
                Outro(pageTarget);
		} else {
			_practicePage = pageTarget;
			offlineDialog.Active = true;
			offlineDialog.Interactable = true;
			offlineDialog.Show(true);
			offlineDialog.dialogSuccess.AddListener(PracticeModeDialogSuccess);
		}
	}

	/// <summary>
	/// The listener is removed first, so each opening of the offline dialog handles one answer. On
	/// success, result holds a model as an int. Each of the four humanoid models gets a demo config
	/// from the page manager's tall or short text, the robot type is set on BLE, the connected
	/// event fires and the panel leaves for the page chosen earlier. Any other model sets
	/// practiceMode but does not leave.
	/// </summary>
	private void PracticeModeDialogSuccess(bool success, object result) {

		// remove listener
		offlineDialog.dialogSuccess.RemoveListener(PracticeModeDialogSuccess);

		if(!success) {
			_practicePage = PageManagerSingleton.PAGE.SCAN;
			return; // <- false = no probs, they're canceling out
		}

		practiceMode = true;

		PelrolixConfig.MODEL model = (PelrolixConfig.MODEL) ((int)result);
		switch(model) {
		case PelrolixConfig.MODEL.TALL :	
			PelrolixConfig tall = new PelrolixConfig(pageMgr.tallConfig.text);
			tall.model = PelrolixConfig.MODEL.TALL;
			tall.name = "Demo G15KS";
			tall.humanoid = true;

			BLE.setRobotType(tall.model);
			// Firing the connected event runs OnConnectToPelrolix, which sees practiceMode and
			// skips the firmware check.
			pageMgr.pelrolixConnectedEvent.FireEvent(true, tall);
			
			Outro(_practicePage);
			break;
		case PelrolixConfig.MODEL.TALLG16 :	
			// The G16 demos reuse the same tall or short config text as G15; only the model and
			// the name differ.
			PelrolixConfig tall16 = new PelrolixConfig(pageMgr.tallConfig.text);
			tall16.model = PelrolixConfig.MODEL.TALLG16;
			tall16.name = "Demo G16KS";
			tall16.humanoid = true;
			
			BLE.setRobotType(tall16.model);
			pageMgr.pelrolixConnectedEvent.FireEvent(true, tall16);
			
			Outro(_practicePage);
			break;
		case PelrolixConfig.MODEL.SHORT:
			PelrolixConfig small = new PelrolixConfig(pageMgr.shortConfig.text);
			small.model = PelrolixConfig.MODEL.SHORT;
			small.name = "Demo G15";
			small.humanoid = true;
			
			BLE.setRobotType(small.model);
			pageMgr.pelrolixConnectedEvent.FireEvent(true, small);

			Outro(_practicePage);
			break;
		case PelrolixConfig.MODEL.SHORTG16:
			PelrolixConfig small16 = new PelrolixConfig(pageMgr.shortConfig.text);
			small16.model = PelrolixConfig.MODEL.SHORTG16;
			small16.name = "Demo G16";
			small16.humanoid = true;
			
			BLE.setRobotType(small16.model);
			pageMgr.pelrolixConnectedEvent.FireEvent(true, small16);
			
			Outro(_practicePage);
			break;
		}
	}

	private void ClickSaveTab() {
		Debug.LogWarning ("ClickSaveTab not implemented yet.");
	}

	private void ClickScanTab() {
		Debug.LogError("The Scan Tab button should always be disabled on this screen");
	}

	/// <summary>
	/// Starting a scan turns off practice mode. In the editor AddFakeMecca produces robots; on a
	/// device BLE.Scan reports them through AddMecca.
	/// </summary>
	public void ClickScan() {
		scanButton.Interactable = false;
		buttonGlint.SetActive(false);
		cascade.Play(true);
		practiceMode = false;
		meccaList.Active = true;
		meccaList.Interactable = true;

		if(!ignoreDisconnect) {
            meccaList.ClearLayoutGroup();
		}

		if(Application.isEditor) {
			StartCoroutine(AddFakeMecca());
		} else {
			BLE.Scan();
		}
	}

	/// <summary>
	/// Moves from the list to the status group and locks the connect button until
	/// OnConnectToPelrolix unlocks it. The device connect uses the index that AddMecca assigned.
	/// </summary>
	private void ClickConnect() {
		meccaList.Interactable = false;
		meccaList.Active = false;
		statusGroup.Active = true;
		statusGroup.Interactable = true;
		statusGroup.ShowPelrolixInfo(null);
		statusGroup.pelrolixName.text = connectButton.meccaName;
        statusGroup.Status = ScriptLocalization.Get("CONNECT_CONNECTING");

		// turn off connect until soomething comes back
		connectButton.Interactable = false;

		if(Application.isEditor) {
			StartCoroutine(FakeConnecting(connectButton.pelrolix));
		} else {
			BLE.Connect(connectButton.pelrolix.index);
		}
	}

	/// <summary>
	/// BLE connect-data callback: adds module descriptors from the BLE config to the selected
	/// robot, then UpdateConnectInfo fires the connected event.
	/// </summary>
	private void Connected(String name) {

		System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace();

		connectButton.pelrolix.AddModuleDescriptors(BLE.config);
		UpdateConnectInfo();
	}

	// shown when we don't have the appropriate deactivation codes setup.

	public ModalDialog DisplayDroneWarning() {
		droneWarningDialog.Show(true);
        return droneWarningDialog;
	}

	/// <summary>
	/// Updates the pelrolix info. We may connect directly with tutorials,
	/// meaning we need to be sure this is set before continuing on.
	/// </summary>
	public void UpdateRobotInfo() {
		// Copies model and humanoid from BLE's robot type onto the selected robot. Small types
		// reset largeSC's LEDs, tall types reset smallSC's, and drones reset neither. An unknown
		// type only logs and leaves the config unchanged.
		switch(BLE.robotType) {
		case (int) BluetoothLE.ROBOT_TYPE.DRONE :
			connectButton.pelrolix.model = PelrolixConfig.MODEL.OTHER;
			connectButton.pelrolix.humanoid = false;
			break;
		case (int) BluetoothLE.ROBOT_TYPE.SMALL_ZIPPED :
			connectButton.pelrolix.model = PelrolixConfig.MODEL.SHORT;
			connectButton.pelrolix.humanoid = true;
            largeSC.resetLEDs();
			break;
		case (int) BluetoothLE.ROBOT_TYPE.TALL_ZIPPED :
			connectButton.pelrolix.model = PelrolixConfig.MODEL.TALL;
			connectButton.pelrolix.humanoid = true;
            smallSC.resetLEDs();
			break;
		case (int) BluetoothLE.ROBOT_TYPE.G16DRONE:
			connectButton.pelrolix.model = PelrolixConfig.MODEL.G16DRONE;
			connectButton.pelrolix.humanoid = false;
			break;
		case (int) BluetoothLE.ROBOT_TYPE.SMALL_ZIPPED_G16 :
			connectButton.pelrolix.model = PelrolixConfig.MODEL.SHORTG16;
			connectButton.pelrolix.humanoid = true;
            largeSC.resetLEDs();
			break;
		case (int) BluetoothLE.ROBOT_TYPE.TALL_ZIPPED_G16 :
			connectButton.pelrolix.model = PelrolixConfig.MODEL.TALLG16;
			connectButton.pelrolix.humanoid = true;
			smallSC.resetLEDs();
			break;
		default:
			Debug.LogError("No config model for robot type: " + BLE.robotType);
			break;
		}
	}

	/// <summary>
	/// Re-fires the connected event for the selected robot only while the page manager holds a
	/// current robot.
	/// </summary>
	public void UpdateRobotPageInfo() {
		if(pageMgr.currentPelrolix != null) {
			pageMgr.pelrolixConnectedEvent.FireEvent(true, connectButton.pelrolix);
		}
	}

	public void UpdateConnectInfo() {
		// update our pelrolix info.
		UpdateRobotInfo();
		
		// output our battery status
		float getBatteryLevel = BLE.getBatteryLevel();
		// A negative level is skipped, so the battery group keeps its previous state.
		if (getBatteryLevel >= 0.0f) {
			statusGroup.BatteryLevel = getBatteryLevel;
			statusGroup.batteryGroup.Active = true;
		}

        // One-shot: the flag suppresses this one event and clears itself, while the robot info and
        // battery above are still updated.
        if (tutorialDroneSwitch)
        {
            tutorialDroneSwitch = false;
            return;
        }

        // ping our current page about this being connected.
        print("firing event on update");
		pageMgr.pelrolixConnectedEvent.FireEvent(true, connectButton.pelrolix);
	}

	/// <summary>
	/// Editor-only connect: waits a random 1 to 3 seconds, loads module descriptors by model, and
	/// fires the connected event as the BLE path does.
	/// </summary>
	private IEnumerator FakeConnecting(PelrolixConfig noid) {
		yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 3.0f));

		switch(noid.model) {
		case PelrolixConfig.MODEL.TALL:
			noid.AddModuleDescriptors(PageManagerSingleton.Instance.tallConfig.text);
			break;
		case PelrolixConfig.MODEL.SHORT:
			noid.AddModuleDescriptors(PageManagerSingleton.Instance.shortConfig.text);
			break;
		case PelrolixConfig.MODEL.TALLG16:
			noid.AddModuleDescriptors(PageManagerSingleton.Instance.tallConfig.text);
			break;
		case PelrolixConfig.MODEL.SHORTG16:
			noid.AddModuleDescriptors(PageManagerSingleton.Instance.shortConfig.text);
			break;
		case PelrolixConfig.MODEL.OTHER:
		case PelrolixConfig.MODEL.G16DRONE:
			// assign to tall for debugging
			noid.AddModuleDescriptors(PageManagerSingleton.Instance.tallConfig.text);
			break;
		}

		pageMgr.pelrolixConnectedEvent.FireEvent(true, noid);
	}

	/// <summary>
	/// BLE disconnect callback, also called directly by ClickDisconnect. It always relabels the
	/// button to Connect and re-enables scanning. With ignoreDisconnect unset it also clears the
	/// list, stops scanning and announces the disconnect. After a rescan it stops there. Outside
	/// the tutorial it resets and returns to the scan page when this object is active, and shows a
	/// lost-connection alert otherwise.
	/// </summary>
	private void Disconnected(String name) {

		if(!ignoreDisconnect) {
			this.StopAllCoroutines();
		}

		if(appVersion.gameObject.activeSelf) {
			appVersion.ClosePopup();
		}

		practiceMode = false;
        var connectText = ScriptLocalization.Get("Connect");
        connectText = connectText.Length > 0 ? connectText : "Connect";
        connectButton.connectLabel.text = connectText;
		connectButton.AddListener(ClickConnect);
		disconnectButton.SetActive(false);
		
		if(!ignoreDisconnect) {
			meccaList.Active = false; 
			meccaList.Interactable = false;
			statusGroup.Interactable = false;
			statusGroup.Active = false;
			BLE.StopScan();

			meccaList.ClearLayoutGroup();
			cascade.Play(false);
		}

		scanButton.Interactable = true;
		buttonGlint.SetActive(true);

		if(!ignoreDisconnect) {
			pageMgr.pelrolixConnectedEvent.FireEvent(false, null);
			SwrveManager.Instance.SendEvent("Pairing|Disconnect|Disconnect");
		}

		if(m_pausedForRescan) { m_pausedForRescan = false; return; }


		// forceoutro
        if (!TutorialManager.ACTIVE)
        {


            if (this.gameObject.activeSelf)
            {
                print("tutorial resetting stuff?");
                shownTutorial = false;
                sequencer.startFrame = 13;
                sequencer.Play();
                print("go back to scan page?");
                TutorialManager.instance.ResetEnded();
                TutorialManager.instance.BlockForConnection(true);
                Outro(PageManagerSingleton.PAGE.SCAN);
            }
            else
            {
                alertDialog.ShowMessage(LocalizationManager.GetTermTranslation("ALERT_LOSTCONNECTION"), PageManagerSingleton.Instance.RootCanvas, false, delegate(bool x) {
                    if (x) return;
                }, null, true);


            }
        }
    }
	
	/// <summary>
	/// Practice and editor connections have no device, so the disconnect handling runs directly; on
	/// a device it runs from the BLE callback.
	/// </summary>
	public void ClickDisconnect() {
		if(practiceMode || Application.isEditor) {
			Disconnected(connectButton.meccaName);
		}
		else {
			BLE.Disconnect();
		}
	}

	// tried to use a data type but ran into serializer issues
	private void AddMecca(List<string> list) {
		// Only the newest name, at the end of the list, becomes a robot. Its index is its list
		// position, so a list of three names yields index 2, which BLE.Connect later receives.
		if(list.Count > 0) {
			PelrolixConfig pelrolix = new PelrolixConfig();
			pelrolix.name = list[list.Count - 1];
			pelrolix.index = list.Count - 1;
			pelrolix.modules = new ModuleDescriptor[1];
			pageMgr.pelrolixDetectedEvent.FireEvent(pelrolix);
		}
	}
	
	/// <summary>
	/// Editor scan: up to 16 fake robots, with the wait doubling each time (1, 2, 4 seconds and so
	/// on), so the last one arrives after 65535 seconds in all. Each robot sets BLE's robot type
	/// and battery, and drones are marked non-humanoid.
	/// </summary>
	private IEnumerator AddFakeMecca() {
		float delay = 1.0f;
		for(int i = 0; i < 16; i++) {
			
			yield return new WaitForSeconds(delay);
			delay *= 2;
			PelrolixConfig fakey = new PelrolixConfig();
			// Integer Random.Range excludes the upper bound; the number is printed as six hex
			// digits.
			fakey.name = "Pelrolix " + UnityEngine.Random.Range(0x000000,0xffffff).ToString("X6");
			fakey.guid = Guid.NewGuid().ToString();
			// Range(0, 5) picks one of the first five model values.
			fakey.model = (PelrolixConfig.MODEL) UnityEngine.Random.Range(0, 5);
			BLE.setRobotType(fakey.model);
			BLE.setBatteryLevel();
			fakey.batteryLevel = BLE.getBatteryLevel();
			
			// for debugging humanoid vs not
			fakey.humanoid = fakey.model != PelrolixConfig.MODEL.OTHER && fakey.model != PelrolixConfig.MODEL.G16DRONE;

			pageMgr.pelrolixDetectedEvent.FireEvent(fakey);
		}
	}

	/// <summary>
	/// Wires the BLE callbacks each time the panel is enabled. isStateSet is cleared so the next
	/// Update resets the motor, update and write states. preventNextScan is cleared only after
	/// TriggerScanSequence has read it, so it holds for one enable.
	/// </summary>
	void OnEnable() {
        if (PREVENT_INTRO) 
        {
            TutorialManager.instance.BlockForOldApp();
		}
		else
		{
            TriggerScanSequence();
		}
        BLE.deviceFoundCallback = AddMecca;
		BLE.connectDataCallback = Connected;
		BLE.disconnectCallback = Disconnected;
        if (pageMgr.Connected && BLE.IsDeviceConnected()) {
			statusGroup.ShowPelrolixInfo(pageMgr.currentPelrolix);
		}
		if (BLE.IsDeviceConnected()) {
			UpdateConnectText();
		}

        isStateSet = false;
		m_triggerAutoConnect = 1;

		if(TutorialManager.instance != null && TutorialManager.instance.preventNextScan) {
			TutorialManager.instance.preventNextScan = false;
		}
    }

    /// <summary>
    /// Runs only after the tutorial is complete. Frame 1 plays with nothing connected, frame 12
    /// when both the page manager and the device report connected, and frame 4, with connection
    /// start, when the page manager says connected but the device does not. preventNextScan holds
    /// back the play for frames 1 and 4 but not 12. A device connected without the page flag plays
    /// nothing.
    /// </summary>
    public void TriggerScanSequence()
    {
		if (TutorialManager.COMPLETE)
		{
			TutorialManager.instance.SwitchSequencer("Connect");
			shownTutorial = false;
			if (!pageMgr.Connected && !BLE.IsDeviceConnected())
			{
				sequencer.startFrame = 1;
				if (!TutorialManager.instance.preventNextScan)
				{
					sequencer.Play();
				}
			}
			else if (pageMgr.Connected && BLE.IsDeviceConnected())
			{
				sequencer.startFrame = 12;
				sequencer.Play();
			}
			else if (!BLE.IsDeviceConnected())
			{
				sequencer.startFrame = 4;
				if (!TutorialManager.instance.preventNextScan)
				{
					sequencer.Play();
				}
				TutorialManager.instance.StartConnection();
			}
		}
	}

	/// <summary>
	/// Leaves the scan UI idle and stops BLE scanning whenever the panel is disabled.
	/// </summary>
	void OnDisable() {
		this.StopAllCoroutines();
		scanButton.Interactable = true; // <- should be, either way.
		buttonGlint.SetActive(true);
		cascade.Play(false);
		meccaList.Active = false;
		meccaList.Interactable = false;
		meccaList.ClearLayoutGroup();
		BLE.StopScan();
	}

	/// <summary>
	/// The first Update after each enable turns off the motor, update and write states once. While
	/// connected, the battery group shows only for non-negative levels, and the firmware label only
	/// while config0flag is set.
	/// </summary>
	void Update() {
		if(!isStateSet && null != BLE) {
			BLE.setMotorState(false);
			BLE.setUpdateState(false);
			BLE.setWriteState(false);
			isStateSet = true;
		}
	
		if(null != BLE) {
			// update statuses
			if (BLE.getConnectState()) {
			    
				// keep updating battery
				float batteryLevel = BLE.getBatteryLevel();
				if (batteryLevel >= 0.0f) { 
					statusGroup.BatteryLevel = BLE.getBatteryLevel();
				}
				statusGroup.batteryGroup.Active = batteryLevel >= 0.0f;
				
				// update firmware version
				if(BLE.config0flag) {
					string firmwareLabel = ScriptLocalization.Get("HELP_LABEL_FIRMWAREVERSION");
					statusGroup.firmwareVersion.text = firmwareLabel + " " + BLE.status[1] + "." + BLE.status[3];
				}   
				statusGroup.firmwareGroup.Active = BLE.config0flag;
				
			} else if (m_triggerAutoConnect > 0) {

			}
		}
	}

	private static Action<bool> ng;
}
