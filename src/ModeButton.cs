/*
 * Button for one ModeSelector mode that switches between a normal and a practice icon. It raises
 * its clicks again through onClick and passes itself, so a single listener can tell the buttons
 * apart.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeButton : MonoBehaviour 
{
    public Sprite currentIcon { get; private set; }
    public ModeSelector.MODE mode;
    public Button button;
    public Sprite normalIcon;
    public Sprite practiceIcon;
    public Image icon;
	public bool available = true;
    public EventDispatcher<ModeButton> onClick = new EventDispatcher<ModeButton>();

    /// <summary>
    /// Copies the sprites only; call SetNormalIcon to show one.
    /// </summary>
    public void CopyIcons(ModeButton srcButton)
    {
        normalIcon = srcButton.normalIcon;
        practiceIcon = srcButton.practiceIcon;
    }

    public void SetNormalIcon(bool normal)
    {
        SetIcon(normal ? normalIcon : practiceIcon);
    }

	void Awake()
	{
		button.onClick.AddListener(OnClick);
	}

    public void SetIcon(Sprite icn)
    {
        currentIcon = icn;
        icon.sprite = icn;
        icon.SetNativeSize();
    }

    void OnClick()
    {
        onClick.FireEvent(this);
    }
}
