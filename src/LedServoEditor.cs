/*
 * A popup that edits a servo LED node. On enable it lists the servo addresses from the builder
 * page under localized labels. Assigning FatherOBJ loads the node's color and address into the
 * controls. The delete button saves the color and the chosen address back to the CreateLedServo
 * node and then destroys the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LedServoEditor : NodeEditor
{
	public Image ledImage;
	public Button btn_deleteThis;
	private CreateLedServo fatherOBJ;
	public ListBox ledList;
	public int selectedIndex = 0;
	private ComponentMap addresses;
	private string ledLabel = null;
	private Dictionary<string, ComponentAddress> options;
	

	public CreateLedServo FatherOBJ
	{
		get
		{
			return fatherOBJ;
		}
		set
		{
			fatherOBJ = value;
			if (fatherOBJ != null)
			{
				setVariables();
			}
		}
	}

	private void Awake()
	{
		if (btn_deleteThis)
		{
			btn_deleteThis.onClick.AddListener(destroyThis);
		}
	}

	/// <summary>
	/// The localized template is fetched once and cached; an empty translation falls back to "LED
	/// {led}". For example, address "1" becomes "LED 1".
	/// </summary>
	private string AddressLabel(string address)
	{
		if (ledLabel == null)
		{
			string value = I2.Loc.ScriptLocalization.Get("LED {led}");
			ledLabel = ((value.Length > 0) ? value : "LED {led}");
		}
		return ledLabel.Replace("{led}", address);
	}

	void OnEnable()
	{
		BehaviorBuilderPage page = BehaviorBuilderPage.Instance;
		ComponentMap theMap = page.ComponentAddresses(COMPONENT.SERVO);
		this.addresses = theMap;

		if (theMap != null)
		{
			// options maps each shown label back to its address so saveVariables can resolve the
			// selection.
			options = new Dictionary<string, ComponentAddress>(theMap.Count);
			string[] labels = new string[theMap.Count];
			int n = 0;
			foreach (string key in theMap.Keys)
			{
				string label = AddressLabel(key);
				options[label] = theMap[key];
				labels[n++] = label;
			}
			// When no servo map exists, options stays null and the list is not activated.
			ledList.SetOptions(labels);
			ledList.gameObject.SetActive(true);
		}
	}

	private void destroyThis()
	{
		if (sfxManager.instance != null)
		{
			sfxManager.instance.defaultButton.Play();
		}
		saveVariables(ledImage.color);
		Destroy(base.gameObject);
	}

	void setVariables()
	{
		this.ledImage.color = this.fatherOBJ.servoLedColor;
		// The current address is selected by the same label format used to build the list.
		ledList.SetValue(AddressLabel(this.fatherOBJ.servoAddress.Label));
	}

	void saveVariables(Color servoLedColor)
	{
		if (fatherOBJ)
		{
			fatherOBJ.servoLedColor = servoLedColor;
			int selectedValue = ledList.GetSelectedIndex();
			// The color is always saved, but the address changes only when a row is selected and
			// its label is found in options.
			if (selectedValue != -1 && options.ContainsKey(ledList.valueString))
			{
				ComponentAddress addr = options[ledList.valueString];
				fatherOBJ.servoAddress = addr;
				Debug.Log("LED Servo selected: " + ledList.valueString);
			}
		}
	}
}
