/*
 * A subtitle view that registers with a SubtitleManager on enable, unregisters on destroy, and
 * receives text, position, font size and background state from it. Awake picks the background
 * container for the device model. SetSubtitles shows the container, turns literal "\n" into line
 * breaks, and hides the background while the text is blank, remembering that it did so in order to
 * bring it back with the next non-blank line. SetUIPosition reparents the subtitle block under an
 * anchor transform.
 */
using UnityEngine;

public class TutorialSubtitleUI : MonoBehaviour, SubtitleManager.SubtitleDisplay {
	[SerializeField]
	UILabel subtitles;
	[SerializeField]
	GameObject displayContainer;
	[SerializeField]
	GameObject subtitlesContainer;
	[SerializeField]
	Transform topLocation;
	[SerializeField]
	Transform middleLocation;
	[SerializeField]
	Transform bottomLocation;
	[SerializeField]
    Transform nearTopLocation;
    [SerializeField]
    Transform nearBottomLocation;
    [SerializeField]
    Transform animRobotFeetLocation;
    [SerializeField]
    Transform underHeaderLocation;
    [SerializeField]
    Transform overMenuLocation;

    Transform backgroundContainer;
    [SerializeField]
    Transform iPhoneBackgroundContainer;
    [SerializeField]
    Transform iPhone5BackgroundContainer;
    [SerializeField]
    Transform iPadBackgroundContainer;

	[SerializeField]
	SubtitleManager subManager;
    /// <summary>
    /// True only when a blank line hid the background, so an outside
    /// ShowSubtitleBackground("false") is never undone.
    /// </summary>
    bool bgToggleByEmptyString;
    bool currentBgToggle;

    void Awake() {
        backgroundContainer = iPhoneBackgroundContainer;
        // iPad is checked first; any model containing neither "iPad" nor "iPhone5" keeps the
        // iPhone container.
        if (SystemInfo.deviceModel.Contains("iPad"))
        {
            backgroundContainer = iPadBackgroundContainer;
        }
        else if (SystemInfo.deviceModel.Contains("iPhone5"))
        {
            backgroundContainer = iPhone5BackgroundContainer;
        }
    }

	public void HideSubtitles(){
        Debug.Log("Hide");
        displayContainer.SetActive(false);
	}

	void OnEnable(){
		subManager.AddSubtitleDisplay (this);
	}

	void OnDestroy(){
		subManager.RemoveSubtitleDisplay (this);
	}

    public void ShowSubtitleBackground(string state)
    {
        // Any string other than exactly "true" hides the background; text is black with the
        // background and white without it.
        if(state == "true")
        {
            backgroundContainer.gameObject.SetActive(true);
            subtitles.color = Color.black;
        } else
        {
            backgroundContainer.gameObject.SetActive(false);
            subtitles.color = Color.white;
        }
    }

	public void SetSubtitles(string subtitles){
		if(!displayContainer.activeSelf){
			displayContainer.SetActive (true);
		}
        // Replaces the two-character sequence backslash-n with a real newline.
        subtitles = subtitles.Replace("\\n", "\n");
		this.subtitles.text = subtitles;

        // For example, with the background shown, the text " " hides it and sets the flag; the
        // next line "Hi" shows it again and clears the flag.
        if (backgroundContainer.gameObject.activeSelf)
        {
            if (SubtitlesAreBlank(subtitles))
            {
                bgToggleByEmptyString = true;
                ShowSubtitleBackground("false");
            }
        } else if (!SubtitlesAreBlank(subtitles) && bgToggleByEmptyString)
        {
            bgToggleByEmptyString = false;
            ShowSubtitleBackground("true");
        }
    }

    bool SubtitlesAreBlank(string subtitles)
    {
        // Only the empty string or a single space counts as blank.
        return subtitles == string.Empty || subtitles == " ";
    }

    public void SetUIPosition(SubtitleManager.SubtitleLocation location)
    {
        // Middle is used for any location the switch does not list.
        Transform transfromToSetTo = middleLocation;

        switch (location)
        {
            case SubtitleManager.SubtitleLocation.Top:
                transfromToSetTo = topLocation;
                break;
            case SubtitleManager.SubtitleLocation.Middle:
                transfromToSetTo = middleLocation;
                break;
            case SubtitleManager.SubtitleLocation.Bottom:
                transfromToSetTo = bottomLocation;
                break;
            case SubtitleManager.SubtitleLocation.NearTop:
                transfromToSetTo = nearTopLocation;
                break;
            case SubtitleManager.SubtitleLocation.NearBottom:
                transfromToSetTo = nearBottomLocation;
                break;
            case SubtitleManager.SubtitleLocation.UnderHeader:
                transfromToSetTo = underHeaderLocation;
                break;
            case SubtitleManager.SubtitleLocation.OverMenu:
                transfromToSetTo = overMenuLocation;
                break;
            case SubtitleManager.SubtitleLocation.AnimRobotFeet:
                transfromToSetTo = animRobotFeetLocation;
                break;
        }

        subtitlesContainer.transform.SetParent(transfromToSetTo.transform);
        // A zero local position places the block exactly on the chosen anchor.
        subtitlesContainer.transform.localPosition = Vector3.zero;
    }

    public void SetFontSize(int fontSize)
    {
        subtitles.fontSize = fontSize;
    }
}
