/*
 * Holds the current subtitle text and screen location and pushes both to each registered
 * SubtitleDisplay. SetSubtitles takes a raw text and a localisation key. A non-empty key replaces
 * the text with its I2 Localization translation and can shrink the first display's font for
 * certain key and language pairs. SetSubtitleUIPosition maps a string to a location and
 * ClearSubtitles empties the text. Displays refresh only while displaySubtitles is true.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubtitleManager : MonoBehaviour
{
	/// <summary>
	/// Size that SetSubtitles restores on every call, so an earlier shrink never carries over.
	/// </summary>
	private const int defaultFontSize = 24;
	/// <summary>
	/// Smaller size used for the few key and language pairs that need it.
	/// </summary>
	private const int newTextSize = 20;

	public interface SubtitleDisplay
	{
		void SetSubtitles(string subtitles);
		void SetUIPosition(SubtitleLocation location);
		void SetFontSize(int defaultFontsize);
	}

    public enum SubtitleLocation
    {
        Top,
        Middle,
        Bottom,
		NearTop,
		NearBottom,
		UnderHeader,
		OverMenu,
		AnimRobotFeet
    }

	//Subtitle UI
    private SubtitleLocation subLoc = SubtitleLocation.Middle;
	/// <summary>
	/// AddSubtitleDisplay keeps this list free of duplicates. Only the display at index 0 gets font
	/// size changes.
	/// </summary>
	private List<SubtitleDisplay> subtitleDisplays = new List<SubtitleDisplay>();

	//Debugging--------------------------
	public bool debugSubtitles = true;
	public bool displaySubtitles;
	public bool playing;
	private GUIStyle debugStyle;
	//-----------------------------

	private string subtitleText = string.Empty;
	/// <summary>
	/// Emptied on each SetSubtitles call and set only when a key is given; SimpleSequencer.Pause
	/// reads it through LastSubKey.
	/// </summary>
	private string lastSubKey = string.Empty;

	//Localization
	private static Dictionary<string,int> ll;

	public void AddSubtitleDisplay(SubtitleDisplay display)
	{
		if(!subtitleDisplays.Contains(display))
		{
			subtitleDisplays.Add(display);
		}
	}

	public void RemoveSubtitleDisplay(SubtitleDisplay display)
	{
		subtitleDisplays.Remove(display);
	}


    public string LastSubKey
    {
        get
        {
            return lastSubKey;
        }
    }


	/// <summary>
	/// Needs a two-element array and at least one registered display, because it indexes text[1]
	/// and subtitleDisplays[0].
	/// </summary>
	public void SetSubtitles(string[] text)
	{
		//make sure line is reset
		subtitleText = text[0];
		subtitleDisplays[0].SetFontSize(defaultFontSize);

		//set localized text
		lastSubKey = string.Empty;

		// {"Hello", ""} shows "Hello" and leaves LastSubKey empty, while {"", "KEY"} shows the
		// translation of KEY and records KEY.
		if (text[1] != string.Empty)
		{
			if(RussianTextNeedsResizing(text[1]))
			{
				subtitleDisplays[0].SetFontSize(newTextSize);

			}
			else if(text[1] == "SUBTITLES_THISAPPCONTROLMECC")
			{
				if(I2.Loc.LocalizationManager.CurrentLanguage == "Swedish" || I2.Loc.LocalizationManager.CurrentLanguage == "Norwegian")
				{
					subtitleDisplays[0].SetFontSize(newTextSize);
				}
			}

			lastSubKey =  text[1];
			subtitleText = I2.Loc.LocalizationManager.GetTermTranslation(text[1]);
		}
	
        UpdateSubtitleDisplays();
	}

	bool RussianTextNeedsResizing(string key)
	{
		// True only for these two keys, and only while the current language is Russian.
		return (key == "SUBTITLES_ANIMATEOFFLINE" || key == "SUBTITLES_APPOFFLINEMODE") && I2.Loc.LocalizationManager.CurrentLanguage == "Russian";

	}

    public void SetSubtitleUIPosition(string position)
    {
        switch (position)
        {
            case "Top":
                subLoc = SubtitleLocation.Top;
                break;
            case "Middle":
                subLoc = SubtitleLocation.Middle;
                break;
            case "Bottom":
                subLoc = SubtitleLocation.Bottom;
                break;
			case "NearTop":
				subLoc = SubtitleLocation.NearTop;
				break;
			case "NearBottom":
				subLoc = SubtitleLocation.NearBottom;
				break;
			case "UnderHeader":
				subLoc = SubtitleLocation.UnderHeader;
				break;
			case "OverMenu":
				subLoc = SubtitleLocation.OverMenu;
				break;
			// The string is "AnimRoboFeet", without a t. "AnimRobotFeet" is not matched and falls
			// to the default.
			case "AnimRoboFeet":
				subLoc = SubtitleLocation.AnimRobotFeet;
				break;
            default:
                // Unknown strings fall back to Bottom, although the starting location is Middle.
                subLoc = SubtitleLocation.Bottom;
                break;
        }

        UpdateSubtitleDisplays();
    }

    private void UpdateSubtitleDisplays()
    {
        // Text and location are still stored while this is off; displays get them at the next
        // refresh after it is turned on.
        if(!displaySubtitles){ return; }

        for (int i = 0; i<subtitleDisplays.Count; i++)
        {
            if(subtitleDisplays[i] == null){ continue; }

            subtitleDisplays[i].SetSubtitles(subtitleText);
            subtitleDisplays[i].SetUIPosition(subLoc);
        }
    }

	public void ClearSubtitles()
	{
        subtitleText = string.Empty;
        UpdateSubtitleDisplays();
	}

	//DEBUG GUI
	void OnGUI()
	{
        // Draws the text across the bottom 120 pixels whenever playing and debugSubtitles are set,
        // even when displaySubtitles is off.
        if (playing && debugSubtitles)
		{
			debugStyle = GUI.skin.GetStyle("TextArea"); 
			debugStyle.alignment = TextAnchor.UpperCenter;
			GUI.Label(new Rect(0, Screen.height - 120, Screen.width, 120), subtitleText, debugStyle);

        }
	}
}
