/*
 * Pop-up editor for a time-of-day trigger. Assigning FatherOBJ copies the owner's name, hour,
 * minutes, AM/PM flag and comparison type into the input field and the clock display; the close
 * button copies them back and then destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.

public class TimeOfDayEditor : NodeEditor {

	private CreateTimeOfDayEditor fatherOBJ;
	public CreateTimeOfDayEditor FatherOBJ
	{
		set
		{
			fatherOBJ = value;
			if(fatherOBJ != null)
			{
				SetToPreviousValues();
			}
		}
		get
		{
			return fatherOBJ;
		}
	}

	public Button btn_destroyThis;
	public InputField TimerName;

    [SerializeField]
    private BBClockDisplay clockDisplay;

	private void SetToPreviousValues()
	{
		TimerName.text = fatherOBJ.TimerName;
		SetTimerDisplayToTimerValue();
	}

	void Awake () {
		if (null != btn_destroyThis)
		{
			btn_destroyThis.onClick.AddListener(destroyThis);	   
		}
	}
	
	private void SetTimerDisplayToTimerValue()
	{
        int m = fatherOBJ.timerMinutes;
        int h = fatherOBJ.timerHour;

        // The "00" format pads to two digits, so hour 7 shows as 07 and minute 5 as 05.
        clockDisplay.SetHoursDisplay(h.ToString("00"));
        clockDisplay.SetMinutesDisplay(m.ToString ("00"));
        clockDisplay.SetAMPM( fatherOBJ.isPM );
        clockDisplay.SetDisplayValue( fatherOBJ.compareType );
	}

    private void saveValues()
    {
        // Without an owner nothing is saved, but destroyThis still destroys the panel.
        if (fatherOBJ != null)
        {
            fatherOBJ.TimerName = TimerName.text;
            fatherOBJ.timerMinutes = clockDisplay.GetMinutesValue();
            fatherOBJ.timerHour = clockDisplay.GetHoursValue();
            fatherOBJ.isPM = clockDisplay.isPM();
            fatherOBJ.compareType = clockDisplay.GetCompareType();
        }
    }

	void destroyThis(){
		if (sfxManager.instance != null)
			sfxManager.instance.defaultButton.Play ();
        // Saving comes before Destroy so the values are read while the display is still in place.
        saveValues();
		Destroy (this.gameObject);
	}
}
