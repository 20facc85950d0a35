/*
 * Shows up to three clock faces for time-of-day conditions and checks them against the current
 * local time. Initialize supplies the main condition and wires the skip button. AddSecondTime adds
 * a condition that CheckPassed ANDs with the main one. AddElseTime adds the alternative that
 * CheckElsePassed tests on its own, and it is drawn on the first clock not already taken. Call
 * AddSecondTime before AddElseTime, because the else placement reads which conditions are already
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TimeOfDayDisplay : MonoBehaviour {
	/// <summary>
	/// Main, extra and else conditions; null means that condition is absent, and the checks and
	/// else placement rely on that.
	/// </summary>
	private CreateTimeOfDayEditor m_data;
	private CreateTimeOfDayEditor m_secondData;
	private CreateTimeOfDayEditor m_elseData;

	[SerializeField]
	private BBClockDisplay m_clockDisplay;

	[SerializeField]
	private BBClockDisplay m_secondClockDisplay;

	[SerializeField]
	private BBClockDisplay m_elseClockDisplay;

	[SerializeField]
	Button m_skipButton;

	public void Initialize(CreateTimeOfDayEditor dayData){
		m_data = dayData; 
		SetTimerDisplayToTimerValue ();
		// The skip button also plays the default button sound when an sfxManager exists.
		m_skipButton.onClick.AddListener(buildBehavior.instance.SkipButtonPress);

		if (sfxManager.instance != null) {
			m_skipButton.onClick.AddListener(()=> {sfxManager.instance.defaultButton.Play();});
		}
	}

	public void AddSecondTime(CreateTimeOfDayEditor dayData){
		print ("trying?");
		m_secondData = dayData;
		SetSecondDisplay ();
	}

	public void AddElseTime(CreateTimeOfDayEditor dayData){
		m_elseData = dayData;
		SetElseDisplay ();
	}

	void SetTimerDisplayToTimerValue()
	{	
		var minutesText = m_data.timerMinutes;
		var hourText = m_data.timerHour;

		// The "00" format pads to two digits, so 7 hours and 5 minutes show as 07 and 05.
		m_clockDisplay.SetHoursDisplay(hourText.ToString("00"));
		m_clockDisplay.SetMinutesDisplay(minutesText.ToString("00"));
		m_clockDisplay.SetAMPM (m_data.isPM);
		m_clockDisplay.SetDisplayValue(m_data.compareType);
	}

	void SetSecondDisplay(){
		// The second clock is activated here before it is filled.
		m_secondClockDisplay.gameObject.SetActive (true);
		var minutesText = m_secondData.timerMinutes;
		var hourText = m_secondData.timerHour;

		m_secondClockDisplay.SetHoursDisplay(hourText.ToString("00"));
		m_secondClockDisplay.SetMinutesDisplay(minutesText.ToString("00"));
		m_secondClockDisplay.SetAMPM (m_secondData.isPM);
		m_secondClockDisplay.SetDisplayValue(m_secondData.compareType);
	}

	void SetElseDisplay(){
		// Placement example: with both a main and a second condition set, the else condition goes
		// to the third clock; with only a main one, it goes to the second.
		if (m_data == null) {
			// With no main condition, the skip button and its sound are wired here, as Initialize
			// would otherwise do.
			m_skipButton.onClick.AddListener (buildBehavior.instance.SkipButtonPress);

			if (sfxManager.instance != null) {
				m_skipButton.onClick.AddListener (() => {
					sfxManager.instance.defaultButton.Play ();
				});
			}

			m_clockDisplay.gameObject.SetActive (true);

			var minutesText = m_elseData.timerMinutes;
			var hourText = m_elseData.timerHour;

			m_clockDisplay.SetHoursDisplay (hourText.ToString ("00"));
			m_clockDisplay.SetMinutesDisplay (minutesText.ToString ("00"));
			m_clockDisplay.SetAMPM (m_elseData.isPM);
			m_clockDisplay.SetDisplayValue (m_elseData.compareType);
		} else if (m_secondData == null) {
			m_secondClockDisplay.gameObject.SetActive (true);

			var minutesText = m_elseData.timerMinutes;
			var hourText = m_elseData.timerHour;

			m_secondClockDisplay.SetHoursDisplay (hourText.ToString ("00"));
			m_secondClockDisplay.SetMinutesDisplay (minutesText.ToString ("00"));
			m_secondClockDisplay.SetAMPM (m_elseData.isPM);
			m_secondClockDisplay.SetDisplayValue (m_elseData.compareType);
		} else {
			m_elseClockDisplay.gameObject.SetActive (true);

			var minutesText = m_elseData.timerMinutes;
			var hourText = m_elseData.timerHour;

			m_elseClockDisplay.SetHoursDisplay (hourText.ToString ("00"));
			m_elseClockDisplay.SetMinutesDisplay (minutesText.ToString ("00"));
			m_elseClockDisplay.SetAMPM (m_elseData.isPM);
			m_elseClockDisplay.SetDisplayValue (m_elseData.compareType);
		}

	}

	public bool CheckPassed()
	{				
		// Without a main condition the check fails, even if a second condition exists.
		if (m_data == null) {
			return false;
		}

		// A single timestamp is taken so that both conditions judge the same instant.
		DateTime timeDate = System.DateTime.Now;

		bool passMainCheck = m_data.CheckPassState (timeDate);
		if(m_secondData != null)
		{
			// Both conditions must pass.
			passMainCheck = passMainCheck && m_secondData.CheckPassState(timeDate);
		}

		return passMainCheck;
	}

	public bool CheckElsePassed()
	{				
		// If no else condition exists, the else branch never passes.
		if (m_elseData == null) {
			return false;
		}

		DateTime timeDate = System.DateTime.Now;

		bool passMainCheck = m_elseData.CheckPassState (timeDate);

		return passMainCheck;
	}
}
