/*
 * Pop-up editor for a timer node that shows the owner's TimerSeconds as minutes and seconds and,
 * on close, writes the display back as a total number of seconds.
 */
using UnityEngine;
public class TimerEditor : NodeEditor
{
	private CreateTimerEditor fatherOBJ;
	public CreateTimerEditor FatherOBJ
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

    [SerializeField]
    private BBTimerDisplay timerDisplay;
	
	private void SetToPreviousValues()
	{
		SetTimerDisplayToTimerValue();
	}

	private void SetTimerDisplayToTimerValue()
	{
		// For example, 125 seconds gives 2 minutes and 5 seconds; 0 seconds is shown as 00:01
		// instead.
		int m = fatherOBJ.TimerSeconds / 60;
		int s = fatherOBJ.TimerSeconds % 60;
        if (m == 0 && s == 0)
        {
            s = 1; // minimum wait is 1 second
        }
		timerDisplay.SetMinutesDisplay(m.ToString ("00"));
        timerDisplay.SetSecondsDisplay(s.ToString("00"));
	}

	private void saveValues()
	{
        // Inverse of the split above: 2 minutes and 5 seconds saves as 125. FatherOBJ must be set
        // before destroyThis runs.
        int mTS = (60 * timerDisplay.GetMinutesValue()) + timerDisplay.GetSecondsValue();
        fatherOBJ.TimerSeconds = mTS;
	}

	public void destroyThis(){	
		if (sfxManager.instance != null)
			sfxManager.instance.defaultButton.Play ();
		saveValues();
		Destroy (this.gameObject);
	}
}
