/*
 * Runs the page-navigation buttons. Each button is greyed out when it points to the current page,
 * and further buttons are disabled when there is no connection or a tutorial is running. Click
 * handlers first call AnimModified. When leaving the animate or mocap page with unsaved changes,
 * it shows a confirm alert, and on confirmation it re-runs the same handler with the check turned
 * off. FingerDown and FingerUp briefly leave only the pressed button active, then restore the
 * states and move the tutorial along. While enabled, the panel subscribes to the page manager's
 * connection event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using I2.Loc;

public class ModeSelectButtons : PanelWrapper
{
    public Button helpButton;
    public Button scanButton;
    public Button animateButton;
    public Button loadButton;
    public Button behaviorButton;
    public PanelWrapper parent;
	private PageManagerSingleton pageMgr;
	public AlertDialog alert;
    public BluetoothLE BLE;

    /// <summary>
    /// Listeners are added before base.InitializePanel caches the CanvasGroup, and only help, scan
    /// and load get click listeners here.
    /// </summary>
    protected override void InitializePanel()
    {
        helpButton.onClick.AddListener(ClickHelpCaller);
		scanButton.onClick.AddListener(ClickScanCaller);
		loadButton.onClick.AddListener(ClickLoadCaller);

        base.InitializePanel();
    }

	protected void OnEnable()
	{
		// The singleton is read on each enable. If it is still null, neither the button refresh
		// nor the connection subscription happens.
		pageMgr = PageManagerSingleton.Instance;

		if (pageMgr != null)
		{
			ActivateButtons(true);
            pageMgr.pelrolixConnectedEvent.AddListener(OnPelrolixConnected);
		}
	}

	protected void OnDisable()
	{
        pageMgr.pelrolixConnectedEvent.RemoveListener(OnPelrolixConnected);
	}

	private void OnPelrolixConnected(bool connected, PelrolixConfig config)
	{
	}

    /// <summary>
    /// The panel-wide CanvasGroup flag is set first, and then each button is enabled unless it is
    /// the current page. After that, only further disabling happens. For example, on SCAN while
    /// disconnected, scan and load are off, while help, animate and behavior stay on, because the
    /// page check skips the connection rule.
    /// </summary>
    public void ActivateButtons(bool active)
    {
        Interactable = active;

        if (active)
        {
            var thePg = pageMgr.CurrentPage;

            helpButton.interactable = thePg != PageManagerSingleton.PAGE.HELP;
            scanButton.interactable = thePg != PageManagerSingleton.PAGE.SCAN;
            animateButton.interactable = thePg != PageManagerSingleton.PAGE.ANIMATE;
            loadButton.interactable = thePg != PageManagerSingleton.PAGE.LOAD;
            behaviorButton.interactable = thePg != PageManagerSingleton.PAGE.BEHAVIOR;

            if (!pageMgr.Connected)
            {
				loadButton.interactable = false;
			}


            if (thePg != PageManagerSingleton.PAGE.SCAN && !pageMgr.Connected)
            {
                // Disable animation and behaviors (if not connected)
                animateButton.interactable = false;
                behaviorButton.interactable = false;
            }

            #region Tutorial Override
            // During a tutorial, only the animate button keeps its computed state; every other
            // button is forced off.
            if(TutorialManager.ACTIVE)
            {
                helpButton.interactable = false;
                scanButton.interactable = false;
                loadButton.interactable = false;
                behaviorButton.interactable = false;
            }
            #endregion
        }
    }

	/// <summary>
	/// Returns true when it has taken over navigation by showing the alert, so callers must stop.
	/// Confirming calls destination(false) to navigate without re-checking, and declining just
	/// hides the parent panel.
	/// </summary>
	bool AnimModified(Action<bool> destination)
	{
		PageManagerSingleton.PAGE pagenum = pageMgr.CurrentPage;

		if (pagenum != PageManagerSingleton.PAGE.ANIMATE && pagenum != PageManagerSingleton.PAGE.MOCAP)
			return false;

		if (pageMgr.AnimationModified)
		{
			string themessage = LocalizationManager.GetTermTranslation("ALERT_MADEANIMCHANGES");
			alert.ShowMessage(themessage, pageMgr.RootCanvas, true, delegate(bool b) { if (b) { destination(false); } else { parent.Show(false); } });
			return true;
		}
		return false;
	}

    /// <summary>
    /// The page argument is an int cast of PAGE. Releasing on scan during a tutorial advances it to
    /// the "AnimateButton" step, and releasing on help with no tutorial active stops the tutorial.
    /// </summary>
    public void FingerUp(int page)
    {
        ActivateButtons(true);

        #region Tutorial Override
        if (page==((int)PageManagerSingleton.PAGE.SCAN) && TutorialManager.ACTIVE)
        {
            TutorialManager.instance.ProgressToNext("AnimateButton");
        }
        else if(!TutorialManager.ACTIVE && page == ((int)PageManagerSingleton.PAGE.HELP))
        {
            TutorialManager.instance.StopTutorial();
        }
        #endregion
    }

    /// <summary>
    /// While a finger is down, only the pressed page's button stays interactable; FingerUp restores
    /// the normal states through ActivateButtons.
    /// </summary>
    public void FingerDown(int iPage)
    {
        var page = (PageManagerSingleton.PAGE)iPage;
        helpButton.interactable = (page == PageManagerSingleton.PAGE.HELP);
        scanButton.interactable = (page == PageManagerSingleton.PAGE.SCAN);
        animateButton.interactable = (page == PageManagerSingleton.PAGE.ANIMATE);
        loadButton.interactable = (page == PageManagerSingleton.PAGE.LOAD);
        behaviorButton.interactable = (page == PageManagerSingleton.PAGE.BEHAVIOR);
    }

    private void ClickHelpCaller()
    {
        // Help is ignored while a Bluetooth connection is in progress; when BLE is unassigned,
        // this check is skipped.
        if(null!=BLE && (BLE.getConnecting() == true))
        {
            return;
        }

        ClickHelp(true);
    }

    private void ClickHelp(bool checkModified)
    {
        // Passing ClickHelp itself as the destination lets a confirmed alert call back in with
        // checkModified false, which skips straight to navigation.
        if (checkModified && AnimModified(ClickHelp))
        {
            return;
        }

        // The parent is hidden before OpenPage, so it stays hidden even if OpenPage ignores the
        // request because the page is already open or input is blocked.
        parent.Show(false);
        pageMgr.OpenPage(PageManagerSingleton.PAGE.HELP);
    }

    private void ClickBehaviorCaller()
    {
        ClickBehavior(true);
    }

    private void ClickBehavior(bool checkModified)
    {
        if (checkModified && AnimModified(ClickBehavior))
        {
            return;
        }

        parent.Show(false);
        pageMgr.OpenPage(PageManagerSingleton.PAGE.BEHAVIOR);
    }

    private void ClickScanCaller()
    {
        ClickScan(true);
    }

    private void ClickScan(bool checkModified)
    {
        if (checkModified && AnimModified(ClickScan))
        {
            return;
        }

        parent.Show(false);
        pageMgr.OpenPage(PageManagerSingleton.PAGE.SCAN);
    }

    private void ClickAnimateCaller()
    {
        ClickAnimate(true);
    }

    private void ClickAnimate(bool checkModified)
    {
        if (checkModified && AnimModified(ClickAnimate))
        {
            return;
        }
        parent.Show(false);
        pageMgr.OpenPage(PageManagerSingleton.PAGE.ANIMATE);
    }

    private void ClickLoadCaller()
    {
        ClickLoad(true);
    }

    private void ClickLoad(bool checkModified)
    {
        if (checkModified && AnimModified(ClickLoad))
        {
            return;
        }
        parent.Show(false);
        pageMgr.OpenPage(PageManagerSingleton.PAGE.LOAD);
    }

    private void ClickMocapCaller()
    {
        ClickMocap(true);
    }

    private void ClickMocap(bool checkModified)
    {
        if (checkModified && AnimModified(ClickMocap))
		{
			return;
		}
        parent.Show(false);
        pageMgr.OpenPage(PageManagerSingleton.PAGE.MOCAP);
    }

    private void Update()
    {
    }
}
