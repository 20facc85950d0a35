/*
 * Switches between full-screen pages, one per PAGE value, and records the current and previous
 * page. OpenPage closes the current panel and then shows the requested one. OpenPageWithoutClosing
 * only shows the new one. The class also holds the active connection config, which
 * pelrolixConnectedEvent updates; the mode buttons are refreshed after each update. Awake
 * registers the single instance, chooses the UI language and hides every panel except splash.
 * Opening the scan page blocks further OpenPage calls for half a second, and Update counts that
 * time down.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class PageManagerSingleton : MonoBehaviour
{
    /// <summary>
    /// ModeSelectButtons passes these as ints and casts them back, so reordering the members
    /// changes which page an int selects.
    /// </summary>
    public enum PAGE
    {
        SPLASH,
        HELP,
        SETTINGS,
        SCAN,
        ANIMATE,
        LOAD,
        LOAD_ANIMS,
        LOAD_SOUNDS,
		LOAD_BEHAVIOURS,
		LOAD_ANIMS_BEHAVIOR,
        MOCAP,
        BEHAVIOR,
		LOAD_COMMANDS
    }

    public DrawerManager bottomMenu;

    public PanelWrapper grayScreen;
    public PanelWrapper splashPage;
    public PanelWrapper helpPage;
    public PanelWrapper scanningPage;
    public PanelWrapper animBuilder;
    public PanelWrapper loadPage;
    public PanelWrapper mocapPage;
    public PanelWrapper behaviorPage;
    public PanelWrapper settingsPage;

    [SerializeField]
    private GameObject scanBackgroundScreen;

    public string identifier;

    public TextAsset tallConfig;
    public TextAsset shortConfig;
    public TextAsset tallConfigG16;
    public TextAsset shortConfigG16;
    /// <summary>
    /// Stays null until the first connect event, so Connected and Practice check for null before
    /// reading it.
    /// </summary>
    PelrolixConfig m_currentPelrolix;
    public PelrolixConfig currentPelrolix
    {
        get { return m_currentPelrolix; }
        set { m_currentPelrolix = value; }
    }

    /// <summary>
    /// pelrolixConnectedEvent is handled both by this class, which Awake subscribes, and by
    /// ModeSelectButtons while it is enabled.
    /// </summary>
    public EventDispatcher<PelrolixConfig> pelrolixDetectedEvent = new EventDispatcher<PelrolixConfig>();
    public EventDispatcher<bool, PelrolixConfig> pelrolixConnectedEvent = new EventDispatcher<bool, PelrolixConfig>();

    public ModeSelectButtons modeButtons;
    public GameObject blockingPanel;
    /// <summary>
    /// Seconds left during which OpenPage is ignored; any positive value counts as blocked.
    /// </summary>
    float m_blockInputTimer = 0;
    bool inputBlocked { get { return (m_blockInputTimer > 0); } }

    private static PageManagerSingleton instance = null;
    /// <summary>
    /// Null until the first instance's Awake runs, and cleared again in OnDestroy.
    /// </summary>
    public static PageManagerSingleton Instance{get{ return instance; }}
    private PAGE currentPage;
    public PAGE CurrentPage { get { return currentPage; } }
    private PAGE prevPage;
    public PAGE PrevPage { get { return prevPage; } }

    /// <summary>
    /// Looks up the CanvasGroup on every access; nothing is cached.
    /// </summary>
    public CanvasGroup RootCanvas { get { return GetComponent<CanvasGroup>(); } }
    public bool AnimationModified
    {
        get
        {
            // Reads the modified flag of the animation builder's timeline, and animBuilder must be
            // an AnimationBuilderPage for the cast to yield a page.
            AnimationBuilderPage pg = animBuilder as AnimationBuilderPage;
            return pg.timeline.Modified;
        }
    }
    public bool Connected
    {
        get
        {
            if (null == currentPelrolix)
                return false;

            return currentPelrolix.connected;
        }
        // The private setter writes through to currentPelrolix, so it needs a non-null config.
        private set
        {
            currentPelrolix.connected = value;
        }
    }
    public bool Practice 
    {
        get
        {
            if (null == currentPelrolix)
                return false;

            return currentPelrolix.practice;
        }
    }

    /// <summary>
    /// Succeeds when no instance exists or when the same object registers again; a second object
    /// gets false.
    /// </summary>
    private static bool SetInstance(PageManagerSingleton inst)
    {
        if ((null != instance) && (instance != inst))
        {
            return false;
        }
        instance = inst;
        return true;
    }

    public void ShowBottomDrawer(bool visible)
    {
        bottomMenu.Show(visible);
    }

    /// <summary>
    /// The clone takes tf's sibling index, which moves tf up one, so the clone is drawn just
    /// beneath tf under the same parent.
    /// </summary>
    public GameObject GetBlockingPanel(Transform tf)
    {
        var go = (GameObject)GameObject.Instantiate(blockingPanel);
        go.transform.SetParent(tf.parent, false);
        go.transform.SetSiblingIndex(tf.GetSiblingIndex());
        return go;
    }

    /// <summary>
    /// All load variants share loadPage, and the behavior page is told to close before it is
    /// hidden. SPLASH, SETTINGS and LOAD_ANIMS_BEHAVIOR have no case, so closing them hides
    /// nothing.
    /// </summary>
    public void ClosePage(PAGE page)
    {
        switch (page)
        {
            case PAGE.ANIMATE:
                animBuilder.Show(false);
                break;

            case PAGE.HELP:
                helpPage.Show(false);
                break;

			case PAGE.LOAD:case PAGE.LOAD_ANIMS:case PAGE.LOAD_SOUNDS:case PAGE.LOAD_BEHAVIOURS:case PAGE.LOAD_COMMANDS:
                loadPage.Show(false);
                break;

            case PAGE.MOCAP:
                mocapPage.Show(false);
                break;

            case PAGE.BEHAVIOR:
                buildBehavior.instance.OnClose();
                behaviorPage.Show(false);
                break;

            case PAGE.SCAN:
                scanningPage.Show(false);

                scanBackgroundScreen.SetActive(false);
                break;
        }
    }

    void Update()
    {
        // Counts down by frame time; the timer may go below zero, which still reads as unblocked.
        if (inputBlocked)
            m_blockInputTimer -= Time.deltaTime;
    }

    public void OpenPage(PAGE page)
    {
        // Asking for the current page, or asking while blocked, changes nothing, including
        // prevPage.
        if (currentPage == page || inputBlocked)
        {
            return;
        }

        ClosePage(currentPage);

        ShowPage(page);
    }

    private void ShowPage(PAGE page)
    {
        // The previous page is recorded on every show, including the ones from
        // OpenPageWithoutClosing.
        prevPage = currentPage;
        currentPage = page;

        switch (page)
        {
			case PAGE.ANIMATE:
				// The behavior page is hidden here because this case leaves other panels alone;
				// the scan case does the same.
				if (behaviorPage.Active)
					behaviorPage.Show(false);
				animBuilder.Show(true);
				break;

            case PAGE.HELP:
                helpPage.Show(true);
                break;

            case PAGE.LOAD_ANIMS:
                ((FileManager)loadPage).SetPageToLoadAnims();
                loadPage.Show(true);
                break;

            case PAGE.LOAD_SOUNDS:
                ((FileManager)loadPage).SetPageToLoadSounds();
                loadPage.Show(true);
                break;

			case PAGE.LOAD_BEHAVIOURS:
                ((FileManager)loadPage).SetPageToLoadBehaviours();
                loadPage.Show(true);
                break;

			case PAGE.LOAD:
                ((FileManager)loadPage).SetPageToLoadPage();
                loadPage.Show(true);
                ControllerFunctions.instance.ShowHelpOnInitialLoad("load");
                break;

            case PAGE.LOAD_COMMANDS:
                ((FileManager)loadPage).SetPageToLoadCommands();
                loadPage.Show(true);
                ((FileManager)loadPage).HideFooter();
                break;

			case PAGE.MOCAP:
                ControllerFunctions.instance.ShowHelpOnInitialLoad("moca");
				mocapPage.Show(true);
				break;

			case PAGE.BEHAVIOR:
                ControllerFunctions.instance.ShowHelpOnInitialLoad("bbld");
				behaviorPage.Show(true);
				break;

            case PAGE.SCAN:
                m_blockInputTimer = 0.5f; // Block page changes briefly after opening the scan page.
                scanningPage.Show(true);
                // The bottom menu goes through _Disable, so any subclass override of Disable
                // applies.
                bottomMenu._Disable();

                scanBackgroundScreen.SetActive(true);
				if (behaviorPage.Active)
					behaviorPage.Show(false);
                break;

            case PAGE.SETTINGS:
                settingsPage.Show(true);
                Debug.Log("Open Settings");
                break;
        }
    }

    /// <summary>
    /// The current panel stays visible underneath, but currentPage still moves to the new page, so
    /// a later OpenPage closes only the new one.
    /// </summary>
    public void OpenPageWithoutClosing(PAGE page)
    {
        ShowPage(page);
    }

    public void OnPelrolixConnected(bool connect, PelrolixConfig mecc)
    {
        // A connect replaces the stored config and marks it connected. A disconnect only clears
        // the flag and keeps the config. The buttons are refreshed in both cases.
        if (connect != false)
        {
            currentPelrolix = mecc;
            currentPelrolix.connected = true;
        }
        else
        {
            if(null != currentPelrolix)
                currentPelrolix.connected = false;
        }

        this.modeButtons.ActivateButtons(true);
    }
		
    void Awake()
    {
        if (!SetInstance(this))
        {
            // Another instance of this object already exists
            DestroyImmediate(this);
            return;
        }

        #region Language Dependent
        string SysLanguage;

        // The device locale "es-ES" maps to the "Spanish EU" language name, and every other locale
        // uses Unity's system language name. The result is applied only when localization has that
        // language.
        if (NativePlugin.Locale() == "es-ES")
        {
            SysLanguage = "Spanish EU";
        }
        else
        { 
            SysLanguage = Application.systemLanguage.ToString();
        }

        if (LocalizationManager.HasLanguage(SysLanguage))
        {
            LocalizationManager.CurrentLanguage = SysLanguage;
        }

        #endregion

        // The app starts on SPLASH with every other panel inactive. A "HelpersController" object
        // must exist, or Find returns null and the next line throws.
        currentPage = PAGE.SPLASH;

		bottomMenu.Active = false;
        scanningPage.Active = false;
        grayScreen.Active = false;
        helpPage.Active = false;
        animBuilder.Active = false;
		loadPage.Active = mocapPage.Active = false;
        behaviorPage.Active = false;
        splashPage.Active = true;
        Canvas helpersCanvas = GameObject.Find("HelpersController").GetComponent<Canvas>();
        helpersCanvas.enabled = false;

        // Subscribing here lets connection changes update currentPelrolix and refresh the mode
        // buttons.
        pelrolixConnectedEvent.AddListener(OnPelrolixConnected);
    }

    void OnDestroy()
    {
        // Only the registered instance clears the static field, so a rejected duplicate leaves it
        // intact.
        if (instance == this)
        {
            instance = null;
        }
    }
}
