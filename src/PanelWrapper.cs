/*
 * Base for UI panels. It shows or hides a panel by setting its CanvasGroup interactability and its
 * GameObject active state together, and it caches the CanvasGroup lazily. Subclasses hook setup
 * through InitializePanel, which Awake calls, and hiding through Disable. The class also parents
 * child items into the first LayoutGroup found below it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelWrapper : MonoBehaviour
{
    protected LayoutGroup layoutGroup;

    public bool Interactable 
	{
		get { return canvasGroup.interactable; }
		set { canvasGroup.interactable = value; } 
	}

    public const string IS_HIDDEN = "isHidden";

    private CanvasGroup _canvasGroup;
    protected CanvasGroup canvasGroup
    {
        get
        {
            // The lazy lookup lets Interactable work even before Awake has run InitializePanel.
            if(_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }
            return _canvasGroup;
        }
        private set
        {
            _canvasGroup = value;
        }
    }

    /// <summary>
    /// Reads activeInHierarchy, so it is false under an inactive parent even when the panel itself
    /// is set active.
    /// </summary>
    public bool Active { get { return gameObject.activeInHierarchy; } set { gameObject.SetActive(value); } }

    public void _Disable()
    {
        this.Disable();
    }

    protected virtual void Disable()
    {
        Active = false;
    }

    public virtual void Show(bool visible)
    {
        Interactable = visible;
        Active = visible;
    }

    public virtual void Restore()
    {
    }

    void Awake()
    {
        InitializePanel();
    }

    protected virtual void InitializePanel()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

	public void AddToLayoutGroup(GameObject go)
	{
		// The layout group is found on the first add, so ClearLayoutGroup does nothing before any
		// item has been added.
		if(layoutGroup == null)
		{
			layoutGroup = GetComponentInChildren<LayoutGroup>();
		}
		go.transform.SetParent(layoutGroup.transform, false);
	}

	public void ClearLayoutGroup()
	{
		if(null != layoutGroup)
		{
			foreach(Transform child in layoutGroup.transform)
			{
				// Destroy takes effect at the end of the frame, so the children still exist for
				// the rest of this frame.
				Destroy(child.gameObject);
			}
		}
	}
}
