/*
 * Runs a slide-out drawer panel. The toggle button flips `closed`, swaps the toggle icon, turns
 * the mode-select buttons on or off, and drives the animator's hidden flag. `Update` keeps
 * `closingBlock` active exactly while the drawer is closed. Opening takes a blocking panel from
 * `PageManagerSingleton`; closing, `Show` and `Disable` destroy it. While the drawer is open, the
 * parent canvas is made non-interactable and this canvas group ignores parent groups, so only the
 * drawer takes input.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawerManager : ModalDialog
{
	private const string OFF_SCREEN = "OffScreen";

	public Button drawerToggle;
	public Sprite openIcon;
	public Sprite closeIcon;
	public DrawerManager bottomMenu;
	public bool closed=false;
	public ModeSelectButtons modeSelect;
	public GameObject closingBlock;
	public bool isOffscreen=false;
	public GameObject drawerBlock;

	 void Update()
	{
		// Comparing first means `SetActive` runs only when the state actually changes.
		if(closingBlock.activeSelf!=closed)
		{
			closingBlock.SetActive(closed);
		}
	}

    protected override void InitializePanel()
    {
        base.InitializePanel();
        drawerToggle.onClick.AddListener(ToggleClicked);
        animator.SetBool(IS_HIDDEN, true);
    }

	public void ToggleClicked()
	{ 
        if (buildBehavior.instance != null)
        {
            float timeDragBlock = 0.15f;
            // A toggle within 0.15 s of the last node drag is ignored with no state change, e.g. a
            // drag 0.1 s ago returns here.
            if (buildBehavior.instance.GetTimeSingLastDrag() <= timeDragBlock)
            {
                Debug.Log("Can't Open Drawer. Not enough time has passed since last node drag");
                return;
            }
        }

        closed = !closed;

		if(!closed)
		{
            modeSelect.ActivateButtons(true);
			drawerToggle.image.sprite = closeIcon;
			// Kept so every later close path can destroy the same panel.
			blockingPanel = PageManagerSingleton.Instance.GetBlockingPanel(transform);
			SwrveManager.Instance.SendEvent("Up Arrow|Up Arrow");
		}
		else
		{
            modeSelect.ActivateButtons(false);
            drawerToggle.image.sprite = openIcon;
			SwrveManager.Instance.SendEvent("Close|Close");
			Destroy(blockingPanel);
		}
            animator.SetBool(IS_HIDDEN, closed);
    
		if(parentCanvas!=null)
		{
			parentCanvas.interactable=closed;
			canvasGroup.ignoreParentGroups=!closed;
		}
	}

	/// <summary>
	/// Both branches leave the drawer hidden and closed. Showing also sets `Active` and clears
	/// `OFF_SCREEN`, so the drawer returns on-screen but shut.
	/// </summary>
	public override void Show (bool visible)
	{
		drawerToggle.image.sprite = openIcon;
		if (!visible)
		{
			animator.SetBool(IS_HIDDEN, true);
			closed = true;
			Destroy (blockingPanel);
		}
		else
		{
			Active = true;
			animator.SetBool(IS_HIDDEN, true);
			animator.SetBool(OFF_SCREEN,false);
			closed = true;
			Destroy (blockingPanel);
		}
		if(parentCanvas!=null)
		{
			parentCanvas.interactable=true;
			canvasGroup.ignoreParentGroups=false;
		}
	}

	public void OffScreen(bool aOffscreen)
	{
		drawerBlock.SetActive(aOffscreen);
		isOffscreen=aOffscreen;
		// The animator flag is set only when the animator is active and enabled; `drawerBlock` and
		// `isOffscreen` update regardless.
		if(animator.isActiveAndEnabled)
		{
			animator.SetBool(OFF_SCREEN,aOffscreen);
		}
	}

	protected override void Disable()
	{
		// An already-closed drawer is left untouched, including its off-screen state.
		if (!closed)
		{
			OffScreen(true);
			animator.SetBool(IS_HIDDEN, true);
			closed = true;
			Destroy(blockingPanel);
		}
	}
}
