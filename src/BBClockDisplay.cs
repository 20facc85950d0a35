/*
 * Shows the parts of a time rule (hours, minutes, a comparison sign and AM/PM) as text fields and
 * edits them through two shared pop-up scrollers. A Show method records the field being edited,
 * moves the matching scroller onto it, subscribes a callback and fills the scroller with choices.
 * When the scroller reports a selection, the callback writes it into the recorded field. The
 * getters read the texts back as numbers, a comparison type and a PM flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class BBClockDisplay : MonoBehaviour
{
    [SerializeField]
    private Text minutesText;
    [SerializeField]
    private Text hoursText;

    [SerializeField]
    private Text displayText;

    [SerializeField]
    private Text ampmText;

    [SerializeField]
    private NumberScroller numScroll;
    
    [SerializeField]
    private TextScroller textScroll;
    
    private Text selectedText;

    /// <summary>
    /// Upper bound and step handed to the number scroller when the minutes field is edited.
    /// </summary>
    [SerializeField]
    private int maxMinutes = 55;
    [SerializeField]
    private int minutesIncrement = 10;

    [SerializeField]
    private int maxHours = 12;
    [SerializeField]
    private int hoursIncrement = 1;

    public int GetHoursValue()
    {
        // int.Parse throws FormatException if the text is not a whole number, for example when it
        // is empty.
        return int.Parse(hoursText.text);
    }

    public int GetMinutesValue()
    {
        return int.Parse(minutesText.text);
    }

    public void SetMinutesDisplay(string minutesString)
    {
        minutesText.text = minutesString;
    }

    public void SetHoursDisplay(string hoursString)
    {
        hoursText.text = hoursString;
    }

    public void ShowMinutesNumScroll()
    {
        SetTextToModify(minutesText, 1);

        numScroll.PopulateListByIncrement(maxMinutes, minutesIncrement, 0);
        // Puts the scroller on the field's current value, so the list opens at what is already
        // shown.
        numScroll.SetToItemWithValue(int.Parse(minutesText.text));
    }

    public void ShowHoursNumScroll()
    {
        SetTextToModify(hoursText, 1);
        
        // The hours list gets a third argument of 1, where the minutes list gets 0.
        numScroll.PopulateListByIncrement(maxHours, hoursIncrement, 1);
        numScroll.SetToItemWithValue(int.Parse(hoursText.text));
    }

    public void ShowDisplayRule()
    {
        SetTextToModify(displayText, 0);

        string[] displayValues = new string[] { "=", ">", "<" };

        textScroll.PopulateText(displayValues);
        textScroll.SetToItemWithValue(displayText.text);
    }

    public CreateTimeOfDayEditor.Compare GetCompareType()
    {
        // Equal is the fallback, so any text other than ">" or "<" reads as equal.
        CreateTimeOfDayEditor.Compare cType = CreateTimeOfDayEditor.Compare.equal;

        if (displayText.text == ">")
        {
            cType = CreateTimeOfDayEditor.Compare.greaterThan;
        }
        else if (displayText.text == "<")
        {
            cType = CreateTimeOfDayEditor.Compare.lessThan;
        }

        return cType;
    }

    public void SetDisplayValue(CreateTimeOfDayEditor.Compare cType)
    {
        // An enum value with no case here leaves the sign text unchanged.
        switch(cType)
        {
            case CreateTimeOfDayEditor.Compare.equal:
                displayText.text = "=";
                break;
            case CreateTimeOfDayEditor.Compare.greaterThan:
                displayText.text = ">";
                break;
            case CreateTimeOfDayEditor.Compare.lessThan:
                displayText.text = "<";
                break;
        }
    }

    public void ShowAMPM()
    {
        SetTextToModify(ampmText, 0);

        string[] displayValues = new string[] { "AM", "PM" };

        textScroll.PopulateText(displayValues);
        textScroll.SetToItemWithValue(ampmText.text);
    }

    public bool isPM()
    {
        // Exact, case-sensitive match; any other text, including "pm", counts as AM.
        return ampmText.text == "PM";
    }

    public void SetAMPM(bool isPM)
    {
        if (isPM)
        {
            ampmText.text = "PM";
        }
        else
        {
            ampmText.text = "AM";
        }
    }

    /// <summary>
    /// selectedText is set before the scroller opens, so its callback writes to this field; type 0
    /// uses the text scroller and any other value the number scroller.
    /// </summary>
    private void SetTextToModify(Text textField, int type)
    {
        selectedText = textField;

        if(type == 0)
        {
            //Text scroller
            InitTextScroll(textField);
        }
        else
        {
            //Number scroller
            InitNumScroll(textField);
        }
    }

    /// <summary>
    /// Moves the number scroller onto the field, subscribes SetSelectionValue to its
    /// onFinishedSelection event and activates it.
    /// </summary>
    private void InitNumScroll(Text textField)
    {
        //Set the position of the scroller
        numScroll.transform.position = textField.transform.position;
        //add stuff to select it...
        numScroll.onFinishedSelection += SetSelectionValue;

        //set it to be active...
        numScroll.gameObject.SetActive(true);
    }

    private void InitTextScroll(Text textField)
    {
        //Set the position of the scroller
        textScroll.transform.position = textField.transform.position;
        //add stuff to select it...
        textScroll.onFinishedSelection += SetSelectionText;

        //set it to be active...
        textScroll.gameObject.SetActive(true);
    }

    private void SetSelectionValue(int numberSelected)
    {
        // The "00" format pads to two digits: 5 becomes "05", while 12 stays "12".
        selectedText.text = numberSelected.ToString("00");
    }

    private void SetSelectionText(string selected)
    {
        selectedText.text = selected;
    }
}
