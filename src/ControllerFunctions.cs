/*
 * Shows paged help overlays on the "HelpersController" canvas, one prefab sequence per string key,
 * and remembers for each key the last page shown and whether it has been started. Load enables the
 * canvas and calls returnHelper, which picks the key's prefab array, instantiates the requested
 * page under "Helpers", sets the arrow buttons and records the page index; Next and Before step
 * through pages the same way. Close destroys the page, hides the canvas, restores panels hidden
 * for that key, marks the key started and saves through ControllerData. Start must run first,
 * since it creates the state dictionary and loads saved state that ShowHelpOnInitialLoad reads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class ControllerFunctions : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static ControllerFunctions instance;

    [SerializeField] private Button ButtonLeft;
    [SerializeField] private Button ButtonRight;
    [SerializeField] private Button ButtonClose;
    [SerializeField] private Button ButtonMore;
    [SerializeField] private Image BackgroundHelp;

    /// <summary>
    /// Key and page currently shown; returnHelper updates them only when the requested page is in
    /// range.
    /// </summary>
    private string identifier;
    private int index = 0;
    /// <summary>
    /// Instance of the current page prefab, replaced on each page change and destroyed by Close.
    /// </summary>
    private GameObject activeHelpObject = null;

    private struct HelpState
    {
        public int Index;
        public bool Started;

        public HelpState(int index, bool started)
        {
            Index = index;
            Started = started;
        }
    };

    /// <summary>
    /// True only while CloseAndOpenHelp runs Close, so the "scan" branch does not restart scanning
    /// when the help page is about to open.
    /// </summary>
    private bool isGoingToHelp = false;
    private Dictionary<string, HelpState> _helpStates;


    [SerializeField] private GameObject[] objectsScan;
    [SerializeField] private GameObject[] objectsAnim;
    [SerializeField] private GameObject[] objectsLoad;
    [SerializeField] private GameObject[] objectsSlid;
    [SerializeField] private GameObject[] objectsMoca;

    [SerializeField] private GameObject[] objectsForBehaviorBuilderHelp;
    [SerializeField] private GameObject[] objectsForDecisionMenuHelp;
    [SerializeField] private GameObject[] objectsForTimeTriggerMenuHelp;
    [SerializeField] private GameObject[] objectsOutputMenuHelp;

    /// <summary>
    /// Found in Start under "Root"; returnHelper activates it for keys that block buttons, and
    /// Close hides it for every handled key except "scan".
    /// </summary>
    private GameObject blockingPanel;

    [SerializeField] private GameObject mocapPanel;
    [SerializeField] private GameObject extremePanel;
	[SerializeField] private GameObject behaviorPanel;


    /// <summary>
    /// H sprites are used while an arrow is enabled, D sprites while it is disabled.
    /// </summary>
    [SerializeField] private Sprite SprLeftH;
    [SerializeField] private Sprite SprRightH;
    [SerializeField] private Sprite SprLeftD;
    [SerializeField] private Sprite SprRightD;

    

    /// <summary>
    /// Returns false without showing anything once the key is started; otherwise resumes at the
    /// stored page, which is 0 for a key with no state.
    /// </summary>
    public bool ShowHelpOnInitialLoad(string identifier)
    {
        var helpState = GetHelpState(identifier);
        if (helpState.Started)
        {
            return false;
        }
        return Load(helpState.Index, identifier);
    }

    /// <summary>
    /// The enabled canvas acts as a guard that refuses a second request while help is open. Returns
    /// true even when returnHelper rejects the key or page, since that only logs a warning.
    /// </summary>
    public bool Load(int sindex, string sindentifier){

        var root = GameObject.Find("HelpersController").GetComponent<Canvas>();
            
        if(root.enabled){
            return false;
        }

        root.enabled = true;

        returnHelper(sindentifier, sindex);

        return true;
    }

    void Start(){
        instance = this;

        // Created before ControllerData loads, so any SetHelpState call made during that load has
        // a dictionary to write into.
        _helpStates = new Dictionary<string, HelpState>();

        ControllerData.control.Load(this);	//Load help state

        blockingPanel = GameObject.Find("Root").transform.FindChild("BlockingPanel").gameObject;

        ButtonLeft.onClick.AddListener(() => { Before(); });     
        ButtonRight.onClick.AddListener(() => { Next(); });
        ButtonClose.onClick.AddListener(() => { Close(); });
        ButtonMore.onClick.AddListener(CloseAndOpenHelp);
    }

    void CloseAndOpenHelp()
    {
        isGoingToHelp = true;
        Close();
        PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.HELP);
    }

    /// <summary>
    /// TryGetValue leaves the struct at its default on a miss, so an unknown key reads as page 0,
    /// not started.
    /// </summary>
    private HelpState GetHelpState(string name)
    {
        HelpState state;
        _helpStates.TryGetValue(name, out state);
        return state;
    }

    /// <summary>
    /// Out-parameter form of the lookup, letting callers outside the class read state without the
    /// private struct.
    /// </summary>
    public void GetHelpState(string name, out int index, out bool started)
    {
        var state = GetHelpState(name);
        index = state.Index;
        started = state.Started;
    }

    /// <summary>
    /// Replaces the whole entry, adding the key if it is absent.
    /// </summary>
    public void SetHelpState(string name, int index, bool started)
    {
        _helpStates[name] = new HelpState(index, started);
    }

    /// <summary>
    /// HelpState is a value type, so the modified copy must be written back to the dictionary to
    /// take effect.
    /// </summary>
    private void SetHelpIndex()
    {
        var state = GetHelpState(identifier);
        state.Index = index;
        _helpStates[identifier] = state;
    }

    private void SetHelpStarted()
    {
        var state = GetHelpState(identifier);
        state.Started = true;
        _helpStates[identifier] = state;
    }

    public bool Started(string name)
    {
        return GetHelpState(name).Started;
    }
        
    /// <summary>
    /// Range checking is left to returnHelper; arrows are disabled at each end, so on page 0 of 3
    /// Before cannot be clicked.
    /// </summary>
    void Next() {
        returnHelper(identifier, index + 1);
    }
        
    void Before() {
        returnHelper(identifier, index - 1);
    }
        
    void Close() {
        if (activeHelpObject != null) {
            Destroy(activeHelpObject);
            activeHelpObject = null;
        }

        GameObject.Find("HelpersController").GetComponent<Canvas>().enabled = false;

        switch (identifier) {

        case "anim":
            blockingPanel.SetActive(false);
            break;

        case "load":
            blockingPanel.SetActive(false);     
            break;

        case "scan":
            var scanningPage = GameObject.Find("ScanningPage");
            var darkener = scanningPage.transform.FindChild("GrayScreen").gameObject;
            darkener.SetActive(false);

            var scanManager = scanningPage.GetComponent<ScanManager>();
            // Scanning restarts only when no tutorial is active, no Bluetooth device is connected
            // and the user is not heading to the help page.
            if(!TutorialManager.ACTIVE && !BluetoothLE.instance.IsDeviceConnected() && !isGoingToHelp){
                TutorialManager.instance.preventNextScan = false;
                scanManager.TriggerScanSequence();
            }
            break;
            
        case "slid":
            blockingPanel.SetActive(false);
            break;
            
        case "deci":
            blockingPanel.SetActive(false);
            break;
            
        case "trig":
            blockingPanel.SetActive(false);
            break;
            
        case "outp":
            blockingPanel.SetActive(false);
            break;
            
        case "moca":
            blockingPanel.SetActive(false);
            mocapPanel.SetActive(true);
            extremePanel.SetActive(true);
                
            break;
            
        case "bbld":
            blockingPanel.SetActive(false);
			behaviorPanel.SetActive(true);
            break;
            
        // Returning here skips SetHelpStarted, so an unknown key is never saved as started.
        default:
            Debug.LogWarning("Please review the code with the Developer, something is wrong in " + identifier);
            return;
        }

        // The flag is set before saving so the persisted state includes it.
        SetHelpStarted();
        ControllerData.control.Save(this);	//Save help state

        isGoingToHelp = false;
    }
        
    private void returnHelper(string newIdentifier, int newIndex)
    {
        GameObject[] objects = null;
        float zoom = 15.4f;
        // "scan" clears this so its help opens without the blocking panel.
        bool blockButtons = true;
        
        switch (newIdentifier){
                
            case "anim":
                objects = objectsAnim;
                break;
                
            case "load":
                objects = objectsLoad;
                break;
                
            case "scan":
                objects = objectsScan;
                zoom = 12.7f;
                blockButtons = false;

                var scanningPage = GameObject.Find("ScanningPage");
                var darkener = scanningPage.transform.FindChild("GrayScreen").gameObject;
                darkener.SetActive(true);
                break;
                
            case "slid":
                    objects = objectsSlid;
                    break;
          
            case "moca":
                
                objects = objectsMoca;
                
                // These panels stay hidden while the help shows; Close reactivates both for
                // "moca".
                if(mocapPanel.activeSelf){
                    mocapPanel.SetActive(false);
                }
                if(extremePanel.activeSelf){
                    extremePanel.SetActive(false);
                }
                break;
                
            case "bbld":
                objects = objectsForBehaviorBuilderHelp;
                
                zoom = 0f;

				// Close turns this panel back on for "bbld".
				if(behaviorPanel.activeSelf){
					behaviorPanel.SetActive(false);
				}
                break;
                
            case "deci":
                objects = objectsForDecisionMenuHelp;
                break;
                
            case "trig":
                objects = objectsForTimeTriggerMenuHelp;
                break;
                
            case "outp":
                objects = objectsOutputMenuHelp;
                break;
                
            default:
                blockButtons = false;
                Debug.LogWarning("Please review the code with the Developer, something is wrong in "+ identifier);
                ButtonRight.enabled = ButtonLeft.enabled = false;
                break;
                
        }

        // Stays null only for an unrecognised key, which the default branch already handled.
        if(objects != null){
            if(blockButtons && !blockingPanel.activeSelf){
                blockingPanel.SetActive(true);
            }
            
            // An out-of-range page leaves identifier, index and the current page unchanged and
            // disables both arrows.
            if(newIndex >= 0 && newIndex < objects.Length){
                identifier = newIdentifier;
                index = newIndex;
                SetHelpIndex();

                // The previous page is kept until the new one is placed, then destroyed.
                var obj = activeHelpObject;
                
                activeHelpObject = Instantiate(objects[newIndex]);
                
                activeHelpObject.transform.SetParent(GameObject.Find("Helpers").gameObject.transform);
                
                activeHelpObject.transform.localPosition = Vector3.zero;
                activeHelpObject.transform.localScale = Vector3.one;

                var textScreens = activeHelpObject.transform.GetChild(0).gameObject;

                // With 4 pages at index 3, Left is enabled (3 > 0) and Right disabled (3 < 3 is
                // false).
                ButtonLeft.enabled = newIndex > 0;
                ButtonRight.enabled = newIndex < objects.Length-1;

				if(obj != null){
                    Destroy(obj);
                }

            } else {
                Debug.LogWarning("Please review the code with the Developer, something is wrong in "+ identifier);
                ButtonRight.enabled = ButtonLeft.enabled = false;
            }
            
        }

        // Runs on every path, including the error paths that disable both arrows, so the sprites
        // always match the enabled state.
        ButtonLeft.image.sprite = ButtonLeft.enabled ? SprLeftH : SprLeftD;
        ButtonRight.image.sprite = ButtonRight.enabled ? SprRightH : SprRightD;

    }

	
}
