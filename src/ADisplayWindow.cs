/*
 * Base component for UI windows opened and closed through a LiteUIManager. Opening activates the
 * GameObject, runs the OpenParams hook and sets isOpen before any tween starts. Closing either
 * finishes at once or waits for the WindowAnimator's windowFinishedTweening event; it then runs
 * CloseParams, clears isOpen, reports to the manager and deactivates the window. SetUIManager has
 * to run before any close path or ToggleUI, since those call uiMan directly. On destruction the
 * window deregisters itself and unloads the atlases its sprites use.
 */
using UnityEngine;

public class ADisplayWindow : MonoBehaviour, LiteUIManager.IWindow
{
    protected LiteUIManager uiMan;
    /// <summary>
    /// Used only by ConfirmClose and ClosePopup; nothing here assigns it, so while it stays null
    /// ConfirmClose closes at once.
    /// </summary>
    protected GameObject closeConfirmPopup;

    public bool excludeFromShowingCheck;

    [SerializeField] protected WindowAnimator windowAnimator;

    protected bool isOpen = false;
    public bool IsOpen()
    {
        return isOpen;
    }

    public virtual void SetUIManager(LiteUIManager uiM)
    {
        uiMan = uiM;
    }

    public virtual void Open()
    {
        InitAndEnableWindow();

        if (windowAnimator != null)
        {
            windowAnimator.PlayOpenTween();
        }
    }

    void InitAndEnableWindow()
    {
        gameObject.SetActive(true);

        OpenParams();   // after the window is enabled
        isOpen = true;
    }

    public void OpenWithReversedClose()
    {
        InitAndEnableWindow();

        if (windowAnimator != null)
        {
            windowAnimator.PlayReversedClose();
        }
    }

    protected virtual void OpenParams()
    {

    }

    protected virtual void CloseParams()
    {

    }

    public void CloseWithoutTween()
    {
        CloseAndNotifyUIMan();
    }

    public virtual void Close()
    {
        // Unity's overloaded equality treats a destroyed component as null, so Close on a
        // destroyed window returns before touching its GameObject.
        if (this == null)
        {
            return;
        }

        if (sfxManager.instance != null)
        {
            sfxManager.instance.Play("default");
        }

        if (windowAnimator != null)
        {
            // The handler runs only when the tween ends, so isOpen stays true and the window stays
            // active for the whole close animation.
            windowAnimator.windowFinishedTweening += CloseAndNotifyUIMan;
            windowAnimator.PlayCloseTween();
        }
        else
        {
            CloseAndNotifyUIMan();
        }
    }

    public void CloseWithReversedOpen()
    {
        if (windowAnimator != null)
        {
            windowAnimator.windowFinishedTweening += CloseAndNotifyUIMan;
            windowAnimator.PlayReversedOpen();
        }
        else
        {
            CloseAndNotifyUIMan();
        }
    }

    void CloseAndNotifyUIMan()
    {
        CloseParams();
        isOpen = false;
        uiMan.ClosedWindow(this);
        gameObject.SetActive(false);
    }

    public virtual ADisplayWindow ToggleUI()
    {
        if (isOpen)
        {
            Close();
        }
        else
        {
            // Opening goes through the manager by GameObject name instead of calling Open, so the
            // manager does its own bookkeeping.
            uiMan.OpenUIImmediately(gameObject.name);
        }

        return this;
    }

    /// <summary>
    /// Two-step close: the first call shows the popup, and a later call while the popup is active
    /// closes the window.
    /// </summary>
    public void ConfirmClose()
    {
        if (closeConfirmPopup != null)
        {
            if (closeConfirmPopup.activeSelf)
            {
                Close();
            }
            else
            {
                closeConfirmPopup.SetActive(true);
            }
        }
        else
        {
            Close();
        }
    }

    public void ClosePopup()
    {
        if (closeConfirmPopup != null)
        {
            closeConfirmPopup.SetActive(false);
        }
    }

    protected virtual void OnDestroy()
    {
        if (uiMan != null)
        {
            uiMan.DestroyedWindow(this);
        }

        ReleaseAtlases();
    }

    protected void ReleaseAtlases()
    {
        Transform[] children = this.transform.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            UISprite uiSprite = child.GetComponent<UISprite>();
            // Atlases whose names contain "Main" stay loaded; any other atlas has its texture and
            // material unloaded and the sprite's reference cleared.
            if (uiSprite != null && uiSprite.atlas != null && !uiSprite.atlas.name.Contains("Main"))
            {
                Resources.UnloadAsset(uiSprite.atlas.spriteMaterial.mainTexture);
                Resources.UnloadAsset(uiSprite.atlas.spriteMaterial);
                uiSprite.atlas = null;
            }
        }

        Resources.UnloadUnusedAssets();
    }
}
