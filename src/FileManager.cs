/*
 * Lists saved files and robot-side entries as buttons in a panel. A chosen button goes either to a
 * detail dialog or, while a file object is being swapped, into that object's file information.
 * OnEnable reads the current page from PageManagerSingleton and calls one SetPageTo method, which
 * shows the matching footer tabs and header and then calls SetMode. SetMode destroys the previous
 * buttons and refills the layout, either from the save directory by file extension or from counts
 * in BLE.status. SelectFile then acts on a button by its type. The swap target and its flag are
 * static, so every FileManager instance shares them, and OnDisable resets both.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System.Collections.Generic;

public class FileManager : PanelWrapper
{
    public BluetoothLE BLE;
    public Button recordAudioButton;
    public TabButton savedAnimation;
    public TabButton limAnimation;
    public TabButton presetAnimation;
    public TabButton savedBehaviors;
    public SelectedAnimationDialog selectedAnimationDialog;
    public BehaviorSelectedDialog selectedBehaviorDialog;
    public SelectedVoiceDialog selectedVoiceDialog;
    public ModalDialog selectedLimDialog;
    public ModalDialog selectedPresetDialog;
    public ModalDialog configurationAlert;
    public AlertDialog alertDialog;
    public GameObject fileButtonPrefab;
    public RectTransform layoutParent;

    public Sprite AnimBehaviorButtonIcon;
    public Sprite AnimBehaviorButtonTextImage;
    public GameObject BackToAnimBehaviorPanel;

    public GameObject emptyFileObject;
    [Tooltip("This is the Behavior Builder, Drag here your Build Area Object")]
    public GameObject buildArea;
    private GameObject blockingPanel;
    [SerializeField]
    private Animator panelAnimator;

    public TimelineManager timeline;
    public Text headerTitle;

    /// <summary>
    /// MODE picks what SetMode lists; SOUND and COMMAND have no tab of their own, so no tab shows
    /// as selected in them.
    /// </summary>
    private enum MODE
    {
        SAVED,
        LIM,
        PRESET,
        BEHAVIOR,
        SOUND,
        COMMAND
    }

    /// <summary>
    /// Static flag shared by all instances; while it is true, SelectFile hands a chosen file to
    /// AddFileObject instead of opening a dialog.
    /// </summary>
    private static bool addingFileObject = false;
    /// <summary>
    /// Object whose fileObjectInformation receives the chosen file's title, path and type; set it
    /// through FileObjectToSwap so the flag follows it.
    /// </summary>
    private static GameObject fileObjectToSwap = null;
    [SerializeField]
    private GameObject footerBar;
    public Button openCloseButton;

    /// <summary>
    /// Filled once in Awake; DisableAllFooterButtons hides every entry, and each SetPageTo method
    /// then re-shows only its own.
    /// </summary>
    List<GameObject> footerButtons = new List<GameObject>();

    /// <summary>
    /// Last mode passed to SetMode; SelectFile and Show read it to treat voice command lists apart
    /// from other lists.
    /// </summary>
    private MODE m_mode;
    /// <summary>
    /// The buttons of the current list; SetMode clears it with the list.
    /// </summary>
    private List<FileButton> createdFileButtons = new List<FileButton>();

    /// <summary>
    /// The tab and record button references must be assigned before Awake runs, since each one is
    /// dereferenced here.
    /// </summary>
    void CreateFooterButtonList()
    {
        footerButtons.Add(recordAudioButton.gameObject);
        footerButtons.Add(savedAnimation.gameObject);
        footerButtons.Add(limAnimation.gameObject);
        footerButtons.Add(presetAnimation.gameObject);
        footerButtons.Add(savedBehaviors.gameObject);
    }

    /// <summary>
    /// Returns the FileName of each button of the given type in the current list only, in creation
    /// order; the result is empty when none match or the list was just cleared.
    /// </summary>
    public List<string> GetAllFileButtonNamesInType(FileButton.TYPE type)
    {
        List<string> result = new List<string>();
        for(int i=0; i<createdFileButtons.Count; i++)
        {
            if (createdFileButtons[i].type == type)
                result.Add(createdFileButtons[i].FileName);
        }
        return result;
    }

    /// <summary>
    /// Setting a non-null object also sets addingFileObject to true, and setting null clears it, so
    /// the two stay in step.
    /// </summary>
    public static GameObject FileObjectToSwap
    {
        get { return fileObjectToSwap; }
        set
        {
            fileObjectToSwap = value;
            addingFileObject = fileObjectToSwap != null;
        }
    }

    /// <summary>
    /// Unlike FileObjectToSwap, this setter changes only the flag and leaves any swap target in
    /// place.
    /// </summary>
    public static bool AddingFileObject
    {
        get { return addingFileObject; }
        set { addingFileObject = value; }
    }

    public void HideFooter()
    {
        footerBar.SetActive(false);
        Debug.Log("Disabling Footer");
    }

    /// <summary>
    /// Takes the Animator on this same object, wires the tab listeners, then builds the footer
    /// list, all before OnEnable can call a SetPageTo method.
    /// </summary>
    private void Awake()
    {
        panelAnimator = GetComponent<Animator>();
        InitializePanel();
        CreateFooterButtonList();
    }

    /// <summary>
    /// Each tab click calls SetMode for its list; the saved, LIM and preset clicks also send an
    /// event through SwrveManager.
    /// </summary>
    protected override void InitializePanel()
    {
        base.InitializePanel();

        savedAnimation.AddListener(ClickSaved);
        limAnimation.AddListener(ClickLim);
        presetAnimation.AddListener(ClickPreset);
        savedBehaviors.AddListener(ClickBehaviors);
    }

    /// <summary>
    /// Looks up value as a localization term and returns its translation, falling back to value
    /// itself when the translation is empty. Callers pass an already translated, upper-cased term,
    /// so the fallback keeps that text when it has no translation of its own.
    /// </summary>
    string HeaderLabel(string value)
    {
        var translatedValue = ScriptLocalization.Get(value);
        return translatedValue.Length > 0 ? translatedValue : value;
    }

    /// <summary>
    /// The footer is re-shown on every enable, and a blocking panel is requested for this
    /// transform; OnDisable destroys it. Pages other than the four listed leave the buttons and
    /// header as they were.
    /// </summary>
    void OnEnable()
    {
        footerBar.SetActive(true);
        blockingPanel = PageManagerSingleton.Instance.GetBlockingPanel(transform);
        switch (PageManagerSingleton.Instance.CurrentPage)
        {
            case PageManagerSingleton.PAGE.LOAD_ANIMS:
                SetPageToLoadAnims();
                break;
            case PageManagerSingleton.PAGE.LOAD_SOUNDS:
                SetPageToLoadSounds();
                break;
            case PageManagerSingleton.PAGE.LOAD_BEHAVIOURS:
                SetPageToLoadBehaviours();
                break;
            case PageManagerSingleton.PAGE.LOAD:
                SetPageToLoadPage();
                break;
        }
    }

    /// <summary>
    /// Shows all four tabs and starts on saved animations; unlike the other SetPageTo methods it
    /// leaves the header text alone and hides the back object.
    /// </summary>
    public void SetPageToLoadPage()
    {
        DisableAllFooterButtons();
        BackToAnimBehaviorPanel.SetActive(false);
        savedAnimation.gameObject.SetActive(true);
        limAnimation.gameObject.SetActive(true);
        presetAnimation.gameObject.SetActive(true);
        savedBehaviors.gameObject.SetActive(true);
        savedAnimation.interactable = true;
        limAnimation.interactable = true;
        presetAnimation.interactable = true;
        savedBehaviors.interactable = true;
        SetMode(MODE.SAVED);
    }

    public void SetPageToLoadBehaviours()
    {
        BackToAnimBehaviorPanel.SetActive(true);
        headerTitle.text = HeaderLabel(LocalizationManager.GetTermTranslation("POPUP_CHOOSEBEHAVIOR").ToUpper());
        DisableAllFooterButtons();
        savedBehaviors.gameObject.SetActive(true);
        savedBehaviors.interactable = true;
        SetMode(MODE.BEHAVIOR);
    }

    /// <summary>
    /// Only the record audio button is re-shown, and SOUND mode selects no tab.
    /// </summary>
    public void SetPageToLoadSounds()
    {
        BackToAnimBehaviorPanel.SetActive(true);
        headerTitle.text = HeaderLabel(LocalizationManager.GetTermTranslation("POPUP_CHOOSESOUND").ToUpper());
        DisableAllFooterButtons();
        recordAudioButton.gameObject.SetActive(true);
        SetMode(MODE.SOUND);
    }

	/// <summary>
	/// Disables openCloseButton while voice command files are listed; Show(false) in COMMAND mode
	/// re-enables it.
	/// </summary>
	public void SetPageToLoadCommands()
	{
		BackToAnimBehaviorPanel.SetActive(true);
		headerTitle.text = HeaderLabel(LocalizationManager.GetTermTranslation("POPUP_CHOOSEVOICECOMMAND").ToUpper());
		DisableAllFooterButtons();
		SetMode(MODE.COMMAND);
		openCloseButton.interactable = false;
	}
		

    /// <summary>
    /// Offers only the saved and LIM tabs, starting on saved animations.
    /// </summary>
    public void SetPageToLoadAnims()
    {
        BackToAnimBehaviorPanel.SetActive(true);
        headerTitle.text = HeaderLabel(LocalizationManager.GetTermTranslation("POPUP_CHOOSEANIMATION").ToUpper());
        DisableAllFooterButtons();
        savedAnimation.gameObject.SetActive(true);
        limAnimation.gameObject.SetActive(true);
        savedAnimation.interactable = true;
        limAnimation.interactable = true;
        SetMode(MODE.SAVED);
    }

    private void DisableAllFooterButtons()
    {
        for (int i = 0; i < footerButtons.Count; i++)
            footerButtons[i].SetActive(false);
    }

    /// <summary>
    /// Restores the BLE update and write states and closes the LIM dialog. It then clears the
    /// shared swap state, so a later open starts by browsing rather than swapping. Finally it
    /// destroys the blocking panel from OnEnable before the base disable.
    /// </summary>
    void OnDisable()
    {
        BLE.setUpdateState(true);
        BLE.setWriteState(true, true);
        selectedLimDialog.Show(false);
        FileObjectToSwap = null;
        AddingFileObject = false;
        Destroy(blockingPanel);
        base.Disable();
    }

    void ClickSaved()
    {
        SetMode(MODE.SAVED);
        SwrveManager.Instance.SendEvent("Animation File|My Animation|My");
    }

    void ClickLim()
    {
        SetMode(MODE.LIM);
        SwrveManager.Instance.SendEvent("Animation File| L.I.M Animation|L.I.M");
    }

    void ClickPreset()
    {
        SetMode(MODE.PRESET);
        SwrveManager.Instance.SendEvent("Animation File|Animation Examples|Animation");
    }

    void ClickBehaviors()
    {
        SetMode(MODE.BEHAVIOR);
    }

    /// <summary>
    /// Only a NORMAL file, passed with type Anim, is read and checked against the connected robot;
    /// audio and LIM files always pass. Every call in SelectFile passes the tag "Anim", so the
    /// check depends on type alone. On success the flag is cleared, and the swap target, if any,
    /// receives the button's title text, path and type. The panel then slides out, even when there
    /// is no target to write to. On failure only an alert is shown, and the swap state stays set.
    /// </summary>
    void AddFileObject(FileButton selectedFile, string tag, fileObjectInformation.TypeOfFile type)
    {
        bool canLoadAnim = true;
        if (tag == "Anim" && type == fileObjectInformation.TypeOfFile.Anim)
        {
            AnimationData anim = FileHelper.instance.ReadAnimation(selectedFile.FilePath);
            canLoadAnim = AnimationData.isCompatible(timeline.SC.BLE, anim);
        }
        if (canLoadAnim)
        {
            addingFileObject = false;
            if (fileObjectToSwap == null)
            {
                Debug.Log("FileManager attempted to create an Anim BehaviorNode. This no longer supported here.");
            }
            else
            {
                fileObjectInformation lc_SwapObjectInformation = fileObjectToSwap.GetComponent<fileObjectInformation>();
                lc_SwapObjectInformation.MyInfoFile.title.text = selectedFile.buttonName.text;
                lc_SwapObjectInformation.MyInfoFile.filePath = selectedFile.FilePath;
                lc_SwapObjectInformation.MyInfoFile.WhatTypeOfFileAreYou = type;
                fileObjectToSwap = null;
            }
            SlideOut();

        }
        else
        {
            alertDialog.ShowMessage(LocalizationManager.GetTermTranslation("ALERT_INCOMPATIBLEROBOT"), PageManagerSingleton.Instance.RootCanvas, false, (bool confirmed) => { });
        }
    }

    /// <summary>
    /// With no swap in progress, most types open their dialog, while a swap sends the file to
    /// AddFileObject. A preset is played on the robot at once. In swap mode a behavior file is
    /// deserialized into the builder, and the behavior page opens only if that succeeds; the shared
    /// flag is left set in that case.
    /// </summary>
    public void SelectFile(FileButton selectedFile)
    {
        switch (selectedFile.type)
        {
            case FileButton.TYPE.SOUND:
                // Voice command files are listed with type SOUND, so m_mode, not the type, sends
                // them to the voice dialog; this check comes before the swap flag.
                if (m_mode == MODE.COMMAND)
                {
                    selectedVoiceDialog.Init(selectedFile, alertDialog);
                    selectedVoiceDialog.Show(true);
                }
                else if (!addingFileObject)
                {
                    selectedAnimationDialog.Init(selectedFile, alertDialog, timeline);
                    selectedAnimationDialog.Show(true);
                }
                else
                {
                    AddFileObject(selectedFile, "Anim", fileObjectInformation.TypeOfFile.Audio);
                }
                break;
            case FileButton.TYPE.NORMAL:
                if (!addingFileObject)
                {
                    selectedAnimationDialog.Init(selectedFile, alertDialog, timeline);
                    selectedAnimationDialog.Show(true);
                }
                else
                {
                    AddFileObject(selectedFile, "Anim", fileObjectInformation.TypeOfFile.Anim);
                }
                break;
            case FileButton.TYPE.LIM:
			print("Select File: LIM1");
                // The path "+" marks the extra button PopulateLIMs adds after the LIM list;
                // choosing it starts a new LIM recording instead of opening one.
                if (selectedFile.FilePath != "+")
                {
				if(!addingFileObject){
					print("Select File: LIM 2");
                    ((SelectedLimDialog)selectedLimDialog).Init(selectedFile, alertDialog, timeline);
                    selectedLimDialog.Show(true);
					
				
				}else{
					print("Select File: LIM 3");
					AddFileObject(selectedFile, "Anim", fileObjectInformation.TypeOfFile.LIM);
				}
                }
                else
                {
                    Debug.Log("Recording new LIM");
                    BLE.recordLIM(0);
                }
                break;
            case FileButton.TYPE.PRESET:
                // FilePath holds the 1-based preset number as text, as PopulatePresets sets it, so
                // "3" plays preset byte 3; non-numeric text makes Convert.ToInt32 throw.
                byte presetIndex = (byte)Convert.ToInt32(selectedFile.FilePath);
                BLE.playPreset(presetIndex);
                Debug.Log("Playing preset: " + selectedFile.FilePath);
                break;
            case FileButton.TYPE.BEHAVIORS:
                if (!addingFileObject)
                {
                    selectedBehaviorDialog.Init(selectedFile, alertDialog, timeline);
                    selectedBehaviorDialog.Show(true);
                }
                else if (buildBehavior.instance.Deserialize(selectedFile.FilePath))
                    PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.BEHAVIOR);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds the list from scratch: children of layoutParent are destroyed, createdFileButtons
    /// is cleared, all tabs are deselected, and only the new mode's tab is selected before its
    /// buttons are created. Unity's Destroy takes effect at the end of the frame, so the old
    /// children still exist until then.
    /// </summary>
    void SetMode(MODE m)
    {
        foreach (Transform t in layoutParent) { Destroy(t.gameObject); }
        createdFileButtons.Clear();
        savedAnimation.Selected(false);
        limAnimation.Selected(false);
        presetAnimation.Selected(false);
        savedBehaviors.Selected(false);
        m_mode = m;

        switch (m)
        {
            case MODE.SAVED:
                savedAnimation.Selected(true);
				// Saved animations, sounds, behaviors and voice commands all come from
				// FileHelper.savePath and differ only in search pattern and button type.
				PopulateLayout(FileHelper.savePath, "*.anim", FileButton.TYPE.NORMAL);
                break;
            case MODE.LIM:
                limAnimation.Selected(true);
                PopulateLIMs();
                break;
            case MODE.PRESET:
                presetAnimation.Selected(true);
                PopulatePresets();
                break;
        case MODE.SOUND:
            PopulateLayout(FileHelper.savePath, "*.sound", FileButton.TYPE.SOUND);
            break;
           
        case MODE.BEHAVIOR:
            savedBehaviors.Selected(true);
            PopulateLayout(FileHelper.savePath, "*.bbfile", FileButton.TYPE.BEHAVIORS);
            break;
		case MODE.COMMAND:
				PopulateLayout(FileHelper.savePath, "*.vc", FileButton.TYPE.SOUND);
	            break;
            default:
                break;
        }
    }

    /// <summary>
    /// Creates one button per LIM counted in BLE.status at index 12, numbered from 1, and asks the
    /// robot for each LIM's info. In the editor a random count from 1 to 31 is used instead, since
    /// integer Random.Range excludes its upper bound. A final button with path "+" follows for
    /// recording, so a count of 2 gives "1", "2" and "+".
    /// </summary>
    void PopulateLIMs()
    {
        int limCount = BLE.status[12];
        if(UnityEngine.Application.isEditor)
            limCount = UnityEngine.Random.Range(1, 32);
        for (int i = 0; i < limCount; i++)
        {
            FileButton button = CreateFileButton();
            button.type = FileButton.TYPE.LIM;
            button.limId = i + 1;
            button.ForceFileName(i + 1 + "");
            button.FilePath = (i + 1) + "";
            button.UpdateLIMName(i + 1, BLE);
            BLE.getLIMInfo((byte)(i + 1));
        }
        FileButton record = CreateFileButton();
        record.type = FileButton.TYPE.LIM;
        record.FilePath = "+";
    }

    /// <summary>
    /// Works like PopulateLIMs but reads BLE.status at index 13, adds no record button and makes no
    /// info request; paths run from "1" to the count.
    /// </summary>
    void PopulatePresets()
    {
        int presetCount = BLE.status[13];
        if (UnityEngine.Application.isEditor)
            presetCount = UnityEngine.Random.Range(1, 32);
        for (int i = 0; i < presetCount; i++)
        {
            FileButton button = CreateFileButton();
            button.type = FileButton.TYPE.PRESET;
            button.FilePath = (i + 1) + "";
        }
    }

    /// <summary>
    /// Lists files in dir that match the pattern, skipping any whose path contains "VCommand".
    /// NORMAL files are read so the button shows the animation's stored name, falling back to its
    /// FileName when that name is null or empty. Other types keep whatever name the button derives.
    /// </summary>
    void PopulateLayout(string dir, string ext, FileButton.TYPE type)
    {
        string[] files = Directory.GetFiles(dir, ext);
        for (int i = 0; i < files.Length; i++)
        {
			if (files [i].Contains ("VCommand"))
				continue;
			
            FileButton button = CreateFileButton();
            button.type = type;
            button.FilePath = files[i];
            if (type == FileButton.TYPE.NORMAL)
            {
                AnimationData anim = FileHelper.instance.ReadAnimation(files[i]);
                if (string.IsNullOrEmpty(anim.animName))
                    button.ForceFileName(button.FileName);
                else
                    button.ForceFileName(anim.animName);
            }
        }
    }

    /// <summary>
    /// Parents with worldPositionStays false so the button takes the layout's local space. The
    /// click sound is added only when both the Button and the sfxManager instance exist. The button
    /// is registered so SetMode can clear it and GetAllFileButtonNamesInType can see it.
    /// </summary>
    FileButton CreateFileButton()
    {
        GameObject obj = Instantiate(fileButtonPrefab);
        obj.transform.SetParent(layoutParent, false);
        Button b = obj.GetComponent<Button>();
        if (b != null && sfxManager.instance != null)
            b.onClick.AddListener(() => { sfxManager.instance.defaultButton.Play(); });
        FileButton f = obj.GetComponent<FileButton>();
        f.fileManager = this;
        createdFileButtons.Add(f);
        return f;
    }

    /// <summary>
    /// Loads the recorder prefab from Resources, parents it under the scene object named Root, and
    /// gives it this manager as its fileManager.
    /// </summary>
    public void OpenAudioRecorder()
    {
        GameObject recordAudioObj = (GameObject)Resources.Load("BB_PopUps/RecordAudioEditor", typeof(GameObject));
        GameObject recordAudio = (GameObject)Instantiate(recordAudioObj);
        recordAudio.transform.SetParent(GameObject.Find("Root").transform, false);
        recordAudio.GetComponent<AudioRecorder>().fileManager = this;
    }

    public void OnFinishedSlidingIn()
    {
        Interactable = true;
    }

    public void OnFinishedSlidingOut()
    {
        Show(false);
    }

    /// <summary>
    /// Reopens the previous page, starts the hide animation through IS_HIDDEN and, while the
    /// behavior builder is active, tells it the load view is closing. OnFinishedSlidingOut then
    /// hides the panel through Show(false).
    /// </summary>
    public void SlideOut()
    {
        PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.Instance.PrevPage);
        panelAnimator.SetBool(IS_HIDDEN, true);
        if (buildBehavior.ACTIVE)
            buildBehavior.instance.TriggerLoadClose();
    }

    public override void Show(bool visible)
    {
        // The hidden flag receives the negation of visible.
        panelAnimator.SetBool(IS_HIDDEN, !visible);
        base.Show(visible);
        // Only when hiding a voice command list: closes the load step of any VoiceEditor clone
        // with empty arguments and re-enables openCloseButton, undoing SetPageToLoadCommands.
        if (visible == false && m_mode == MODE.COMMAND)
        {
            GameObject voiceEditorGO = GameObject.Find("VoiceEditor(Clone)");

            if (voiceEditorGO != null)
            {
                VoiceEditor voiceEditorComp = voiceEditorGO.GetComponent<VoiceEditor>();
                voiceEditorComp.CloseLoad(string.Empty, string.Empty);
            }
            openCloseButton.interactable = true;
        }
    }
}
