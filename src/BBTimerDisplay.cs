using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a duration as minutes and seconds, each picked from a shared text scroller.
/// </summary>
public class BBTimerDisplay : MonoBehaviour
{
    [SerializeField]
    private Text minutesText;
    [SerializeField]
    private Text secondsText;

    [SerializeField]
    private TextScroller textScroll;

    private Text selectedText;

    [SerializeField]
    private int maxMinutes = 59;
    [SerializeField]
    private int minutesIncrement = 1;

    [SerializeField]
    private int maxSeconds = 59;
    [SerializeField]
    private int secondsIncrement = 1;

    public int GetMinutesValue()
    {
        // Throws if the minutes text is not a whole number.
        return int.Parse(minutesText.text);
    }

    public int GetSecondsValue()
    {
        return int.Parse(secondsText.text);
    }

    public void SetMinutesDisplay(string minutesString)
    {
        minutesText.text = minutesString;
    }

    public void SetSecondsDisplay(string secondsString)
    {
        secondsText.text = secondsString;
    }

    public void ShowMinutesScroll()
    {
        SetTextToModify(minutesText);
        textScroll.PopulateMinutesItems(maxMinutes, minutesIncrement);
        textScroll.SetToItemWithValue(minutesText.text);
    }

    public void ShowSecondsScroll()
    {
        SetTextToModify(secondsText);
        textScroll.PopulateSecondsItems(maxSeconds, secondsIncrement);
        textScroll.SetToItemWithValue(secondsText.text);
    }

    private void SetTextToModify(Text textField)
    {
        selectedText = textField;

        textScroll.transform.position = textField.transform.position;
        // The scroller is shared by both fields, so it reports to this display only.
        textScroll.onFinishedSelection = SetSelectionText;
        textScroll.gameObject.SetActive(true);
    }

    private void SetSelectionText(string selected)
    {
        selectedText.text = selected;
    }
}
