// Builds the objects that the app's main scene holds, as a scene load does: every object and its
// references first, then Awake and OnEnable, then the first frame. Each page is built by its own
// method (host/*Scene.cs) with only the references its code reads, with the helpers of Resources/Prefab.cs.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Prefab;

public static partial class MainScene
{
	/// <summary>
	/// The canvas every page is built under; Build makes it before Managers and Pages, which parent
	/// their objects to it.
	/// </summary>
	public static GameObject root;
	/// <summary>
	/// The page manager on root. Page builders read fields set by earlier ones: BehaviorPage reads
	/// animBuilder and loadPage, LoadPage reads bottomMenu, and DebugPage reads scanningPage. So
	/// the order of calls in Pages matters.
	/// </summary>
	public static PageManagerSingleton pages;
	/// <summary>
	/// The one radio link, shared by both script controls, the firmware manager, the mode buttons,
	/// the scan page, the load page and the debug console.
	/// </summary>
	public static BluetoothLE ble;
	public static ScriptControl largeSC, smallSC;
	public static ErrorManager errors;
	public static TutorialManager tutorial;
	/// <summary>
	/// Handed on to the load page and the behaviour window as they are built.
	/// </summary>
	public static TimelineManager timeline;

	/// <summary>
	/// Build runs in dependency order. Managers must precede Pages, because the pages find
	/// HelpersController by name, read ble and errors, and move MeccaName. Account must follow
	/// Pages, since it writes to splashPage and adds to helpPage.
	/// </summary>
	public static void Build()
	{
		Player.BeginLoad();
		// The tag lets Camera.main find this camera. The behaviour window and the mocap graph both
		// take their UI camera from Camera.main.
		Add(null, "Main Camera", typeof(Camera)).GetComponent<Camera>().tag = "MainCamera";
		Add(null, "EventSystem", typeof(EventSystem));
		Add(null, "TempLightForPelrolix", typeof(Light));
		Add(null, "SwrvePrefab", typeof(SwrveComponent));
		Add(null, "NorroZoManager", typeof(NorroZoManager));
		Add(null, "SpectrumMicrophone", typeof(SpectrumMicrophone));
		Add(null, "WordDetection", typeof(WordDetection));
		Audio();
		root = Add(null, "Root", typeof(Canvas), typeof(CanvasGroup), typeof(ScaleReference));
		pages = root.AddComponent<PageManagerSingleton>();
		// The G16 models read the same two config assets as the tall and short models.
		pages.tallConfig = (TextAsset)Resources.Load("Configs/tall", typeof(TextAsset));
		pages.shortConfig = (TextAsset)Resources.Load("Configs/short", typeof(TextAsset));
		pages.tallConfigG16 = pages.tallConfig;
		pages.shortConfigG16 = pages.shortConfig;
		// The panel the page manager holds is a top-level object, not a child of root, and it
		// starts inactive.
		pages.blockingPanel = Add(null, "BlockingPanel", typeof(Image));
		pages.blockingPanel.SetActive(false);
		Add(root, "BlockingPanel", typeof(Image)).SetActive(false);
		Managers();
		Pages();
		Tutorial();
		Account();
		Player.EndLoad();
		Player.Frame();
	}

	static void Audio()
	{
		var sfx = Add<sfxManager>(null, "Audio");
		sfx.defaultButton = Add<AudioSource>(sfx.gameObject, "button");
		sfx.defaultCancel = Add<AudioSource>(sfx.gameObject, "cancel");
		sfx.defaultError = Add<AudioSource>(sfx.gameObject, "error");
		sfx.defaultSuccess = Add<AudioSource>(sfx.gameObject, "success");
		// Eighteen sources, named sound0 to sound17.
		sfx.soundList = new AudioSource[18];
		for (int i = 0; i < sfx.soundList.Length; i++)
			sfx.soundList[i] = Add<AudioSource>(sfx.gameObject, "sound" + i);
		sfx.gameObject.AddComponent<StartUp>();
		sfx.gameObject.AddComponent<AudioSetting>();
		sfx.gameObject.AddComponent<MakePersistent>();
	}

	// A button with its label, as Text child "Text".
	public static Button Button(GameObject parent, string name, string label = null)
	{
		// With no label there is no Text child, so a caller can add its own, as AppVersion does
		// under the same name "Text".
		var button = Prefab.Button(parent, name);
		if (label != null)
			Prefab.Text(button.gameObject, "Text", label);
		return button;
	}

	static void Managers()
	{
		Add(null, "FileHelper", typeof(FileHelper));
		Add(null, "ControllerData", typeof(ControllerData));
		// Page builders later find this object with GameObject.Find("HelpersController"), so its
		// name and its presence before Pages are required.
		var helpers = Add(null, "HelpersController", typeof(Canvas));
		Add(helpers, "Helpers");
		var help = helpers.AddComponent<ControllerFunctions>();
		foreach (var name in new[] { "ButtonLeft", "ButtonRight", "ButtonClose", "ButtonMore" })
			Set(help, name, Button(helpers, name));
		Set(help, "BackgroundHelp", Add<Image>(helpers, "BackgroundHelp"));
		ble = Add<BluetoothLE>(null, "BluetoothLE");
		largeSC = Add<ScriptControl>(ble.gameObject, "LargeScriptControl");
		smallSC = Add<ScriptControl>(ble.gameObject, "SmallScriptControl");
		// Both script controls drive the same link.
		largeSC.BLE = smallSC.BLE = ble;
		Set(Add<FirmwareManager>(null, "FirmwareManager"), "m_ble", ble);
		// This must stay a direct child of root until StatusGroup runs, because StatusGroup finds
		// it with root.transform.Find and then moves it.
		Add<Text>(root, "MeccaName");
		errors = Add<ErrorManager>(null, "ErrorManager");
	}

	/// <summary>
	/// ModeButtons comes before ScanPage and LoadPage, which read modeButtons and bottomMenu.
	/// ScanPage comes before the gray screen and DebugPage, which add objects under it. LoadPage
	/// comes before BehaviorPage, whose dialog goes onto the load page.
	/// </summary>
	static void Pages()
	{
		pages.helpPage = HelpPage();
		pages.settingsPage = Add<PanelWrapper>(root, "SettingsPage", typeof(CanvasGroup));
		Set(pages, "scanBackgroundScreen", Add(root, "ScanBackground"));
		ModeButtons();
		pages.animBuilder = AnimationPage();
		pages.scanningPage = ScanPage();
		// The scan section's help darkens the scan page with it (ControllerFunctions).
		pages.grayScreen = Add<PanelWrapper>(pages.scanningPage.gameObject, "GrayScreen", typeof(CanvasGroup));
		pages.loadPage = LoadPage();
		pages.mocapPage = MocapPage();
		pages.behaviorPage = BehaviorPage();
		DebugPage();
		var splash = Add<SplashScreen>(root, "SplashPage", typeof(CanvasGroup));
		pages.splashPage = splash;
		// The splash's UI manager is not set here; Account sets it once the pages exist.
		Set(splash, "smLogoVideo", Add<MediaPlayerCtrl>(splash.gameObject, "LogoVideo"));
	}

	// The bottom drawer with the page buttons.
	static void ModeButtons()
	{
		var drawer = Add<DrawerManager>(root, "BottomMenu", typeof(CanvasGroup), typeof(Animator));
		pages.bottomMenu = drawer;
		drawer.drawerToggle = Button(drawer.gameObject, "DrawerToggle");
		drawer.closingBlock = Add(drawer.gameObject, "ClosingBlock");
		drawer.drawerBlock = Add(drawer.gameObject, "DrawerBlock");
		drawer.animator = drawer.GetComponent<Animator>();
		var buttons = Add<ModeSelectButtons>(drawer.gameObject, "ModeButtons", typeof(CanvasGroup));
		buttons.helpButton = Button(buttons.gameObject, "HelpButton", "Help");
		buttons.scanButton = Button(buttons.gameObject, "ScanTab", "Connect");
		buttons.animateButton = Button(buttons.gameObject, "AnimateTab", "Animate");
		buttons.loadButton = Button(buttons.gameObject, "LoadTab", "Load");
		buttons.behaviorButton = Button(buttons.gameObject, "BehaviorTab", "Behaviors");
		buttons.BLE = ble;
		// What leaving the animation or mocap page with unsaved changes asks (ModeSelectButtons.AnimModified).
		buttons.alert = Alert(buttons.gameObject);
		// The drawer and its buttons point at each other: modeSelect one way and parent the other.
		drawer.modeSelect = buttons;
		buttons.parent = drawer;
		pages.modeButtons = buttons;
	}

	static void Account()
	{
		var ui = Add<NorroZoUIManager>(null, "UIManager", typeof(UIPanel));
		ui.nextPage = PageManagerSingleton.PAGE.SCAN;
		Set(pages.splashPage, "smUIManager", ui);
		// The help page's log-out button; LogoutSM finds the UIManager and NorroZoManager by name.
		var logout = Button(pages.helpPage.gameObject, "LogoutButton", "Log out");
		logout.onClick.AddPersistentListener(logout.gameObject.AddComponent<LogoutSM>(), "Logout");
	}
}
