/*
 * Drives a robot status panel from Inspector-assigned UI pieces: a battery value is scaled into a
 * slider and picks the fill colour, a status key is shown through localization, and
 * ShowPelrolixInfo fills in the name, toggles the battery and firmware groups and shows the
 * graphic and logo pair for the config's model.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

public class StatusGroup : PanelWrapper
{
	public Slider batteryLevel;
	public Text batteryPercent;
	public Text firmwareVersion;
	public Button firmwareUpdate;
	public Text pelrolixName;
	public Text connectedText;
	public PanelWrapper infoGroup;

	public Image tallRobotGraphic;
	public Image tallRobotLogo;
	public Image shortRobotGraphic;
	public Image shortRobotLogo;


	public Image tallRobotGraphicG16;
	public Image tallRobotLogoG16;
	public Image shortRobotGraphicG16;
	public Image shortRobotLogoG16;

	public PanelWrapper batteryGroup;
	public PanelWrapper firmwareGroup;
	public Image batteryFill;

	public float BatteryLevel
	{
		get { return batteryLevel.value; }
		set 
		{
			// The value is scaled by 20, so 5 gives 100 on the slider and 3.7 gives 74.
			batteryLevel.value = (float)(value *20);
			batteryPercent.text = string.Empty;
			// Truncation picks the colour band: 3.7 becomes 3 and turns the fill yellow. Values
			// that truncate to below 1 or above 5 match no case and keep the previous colour.
			int iValue = (int)value;
			switch (iValue)
			{
				case 1:
					batteryFill.color = Color.red;
					break;
				case 2:
					batteryFill.color = new Color(1.0f, 0.5f, 0.0f);
					break;
				case 3:
					batteryFill.color = Color.yellow;
					break;
				case 4:
					batteryFill.color = Color.green;
					break;
				case 5:
					batteryFill.color = Color.green;
					break;
			}
		}
	}

	public string Status
	{
		get { return connectedText.text; }
		set
		{
			string status = ScriptLocalization.Get(value);
			// When the localization lookup gives an empty string, the raw value is shown so that
			// unknown keys still display.
			connectedText.text = (status.Length > 0) ? status : value;
		}
	}

	public void ShowPelrolixInfo(PelrolixConfig noid)
	{
		// Every graphic and logo is hidden first, so a panel reused for a different robot keeps at
		// most the new model's pair visible.
		tallRobotGraphic.gameObject.SetActive(false);
		tallRobotLogo.gameObject.SetActive(false);
		shortRobotGraphic.gameObject.SetActive(false);
		shortRobotLogo.gameObject.SetActive(false);
		tallRobotGraphicG16.gameObject.SetActive(false);
		tallRobotLogoG16.gameObject.SetActive(false);
		shortRobotGraphicG16.gameObject.SetActive(false);
		shortRobotLogoG16.gameObject.SetActive(false);

		// A null config hides only the info group and leaves the panel's own Active state
		// unchanged.
		if (noid == null)
		{
			infoGroup.Active = false;
			return;
		}

		pelrolixName.text = noid.name;
		// Practice robots show no battery or firmware groups.
		if (noid.practice)
		{
			batteryGroup.Active = false;
			firmwareGroup.Active = false;
		}
		else
		{
			batteryGroup.Active = true;
			firmwareGroup.Active = true;
		}
		switch (noid.model)
		{
		case PelrolixConfig.MODEL.TALL:
			tallRobotGraphic.gameObject.SetActive(true);
			tallRobotLogo.gameObject.SetActive(true);
			break;

		case PelrolixConfig.MODEL.SHORT:
			shortRobotGraphic.gameObject.SetActive(true);
			shortRobotLogo.gameObject.SetActive(true);
			break;

		case PelrolixConfig.MODEL.TALLG16:
			tallRobotGraphicG16.gameObject.SetActive(true);
			tallRobotLogoG16.gameObject.SetActive(true);
			break;

		case PelrolixConfig.MODEL.SHORTG16:
			shortRobotGraphicG16.gameObject.SetActive(true);
			shortRobotLogoG16.gameObject.SetActive(true);
			break;

		case PelrolixConfig.MODEL.OTHER:
			shortRobotGraphic.gameObject.SetActive(false);
			shortRobotLogo.gameObject.SetActive(false);
			break;

		case PelrolixConfig.MODEL.G16DRONE:
			shortRobotGraphicG16.gameObject.SetActive(false);
			shortRobotLogoG16.gameObject.SetActive(false);
			break;
			
		}

		infoGroup.Active = true;
		// The whole panel is shown only after the info has been filled.
		Active = true;
	}

}
