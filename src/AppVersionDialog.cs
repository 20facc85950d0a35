/*
 * One popup panel is reused for first-launch, app-update, firmware, language and server messages.
 * Each Show method fills the localized message and button labels, picks a one- or two-button
 * layout, adds a ScanManager step as a click listener and activates the panel. The layout helpers
 * add ClosePopup as a listener. ClosePopup strips the runtime listeners of both main buttons and
 * deactivates the panel, so listeners from one message don't carry into the next. In debug mode
 * OnEnable also shows version details and a button that closes the popup and continues the connect
 * flow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class AppVersionDialog : MonoBehaviour {

	const string FIRSTTIMEPLAYED = "firstTimePlayed";
	public Button buttonOne;
	public Text buttonOneLabel;
	RectTransform m_buttonOneTransform;

	public Button buttonTwo;
	public Text buttonTwoLabel;

	public Text messageText;
	public ScanManager scan;
	public bool debugMode = false;
	public Text debugText;

	public Button debugButton;

	void OnEnable () {
		// These listeners are added on every enable, which is why ClosePopup removes them again in
		// debug mode.
		if (debugMode) {
			debugText.text = "App: " + CurrentBundleVersion.version + " Firm: " + FirmwareManager.instance.FirmwareString () + "\nLang:" + FirmwareManager.instance.CurrentLanguage ()
				+ " AM:" + FirmwareManager.instance.AppMessage () + " FM:" + FirmwareManager.instance.FirmwareMessage ();
			debugButton.gameObject.SetActive (true);
			debugButton.onClick.AddListener (ClosePopup);
			debugButton.onClick.AddListener (scan.ContinueConnectFlow);
		} else {
			debugButton.gameObject.SetActive (false);
		}
	}

	public void ClosePopup () {
		if (debugMode) {
			debugButton.onClick.RemoveAllListeners ();
		}

		buttonOne.onClick.RemoveAllListeners ();
		buttonTwo.onClick.RemoveAllListeners ();
		gameObject.SetActive (false);
	}

	public void ShowConnectingServer (bool show) {		
	}

	void SetOneButtonMode () {
		buttonTwo.gameObject.SetActive (false);
		// The RectTransform is fetched on first use and cached for both layouts.
		if (m_buttonOneTransform == null) {
			m_buttonOneTransform = buttonOne.GetComponent<RectTransform> ();
		}
		Vector3 pos = m_buttonOneTransform.localPosition;
		pos.x = 0;
		m_buttonOneTransform.localPosition = pos;
		buttonOne.onClick.AddListener (ClosePopup);
	}

	void SetTwoButtonMode () {
		buttonTwo.gameObject.SetActive (true);
		if (m_buttonOneTransform == null) {
			m_buttonOneTransform = buttonOne.GetComponent<RectTransform> ();
		}
		Vector3 pos = m_buttonOneTransform.localPosition;
		// Two-button layout shifts button one 90 units left of local x 0, leaving room for button
		// two.
		pos.x = -90;
		m_buttonOneTransform.localPosition = pos;
		buttonOne.onClick.AddListener (ClosePopup);
		buttonTwo.onClick.AddListener (ClosePopup);
	}

	public bool ShowFirstTime () {
		// GetInt returns 0 for a missing key, so this is true only until the flag is written
		// below; later calls return false without showing anything.
		if (PlayerPrefs.GetInt (FIRSTTIMEPLAYED) == 0) {
			TutorialManager.instance.forceAllowClicks = true;
			PlayerPrefs.SetInt (FIRSTTIMEPLAYED, 1);

			messageText.text = LocalizationManager.GetTermTranslation ("APPVERSION_FIRSTTIME");
			buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_OK");
			// This listener is added before SetOneButtonMode adds ClosePopup, so it comes first in
			// the button's listener order.
			buttonOne.onClick.AddListener (scan.ContinueFirstTimeFlow);
			SetOneButtonMode ();
			gameObject.SetActive (true);
			// Activating the panel runs OnEnable, which in debug mode shows the debug button; this
			// hides it again for the first-time message.
			debugButton.gameObject.SetActive (false);
			// True tells the caller that the popup is now showing.
			return true;
		} else {
			return false;
		}
	}

	public void ShowOutOfDate () {
		messageText.text = LocalizationManager.GetTermTranslation ("APPVERSION_OUTOFDATE");

		buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_OK");
		SetOneButtonMode ();
		buttonOne.onClick.AddListener (scan.SendToAppStore);
		gameObject.SetActive (true);
	}

	public void ShowAppWarning () {
		messageText.text = LocalizationManager.GetTermTranslation ("APPVERSION_NEWFEATURES");

		buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_YES");
		buttonTwoLabel.text = LocalizationManager.GetTermTranslation ("BTN_NO");
		SetTwoButtonMode ();
		// Yes sends the user to the app store and No continues firmware checking; both also close
		// the popup.
		buttonOne.onClick.AddListener (scan.SendToAppStore);
		buttonTwo.onClick.AddListener (scan.ContinueFirmwareChecking);
		gameObject.SetActive (true);
	}

	public void ShowFirmwareWarning () {
		messageText.text = LocalizationManager.GetTermTranslation ("APPVERSION_NEWFIRMWARE");

		buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_OK");
		SetOneButtonMode ();
		buttonOne.onClick.AddListener (scan.ContinueConnectFlow);
		gameObject.SetActive (true);
	}

	public void ShowFirmwareOutOfDate () {
		messageText.text = LocalizationManager.GetTermTranslation ("APPVERSION_PCFIRMWARE");
		buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_OK");
		SetOneButtonMode ();
		// RestartScan follows ClosePopup in the listener order and starts the scan over.
		buttonOne.onClick.AddListener (scan.RestartScan);
		gameObject.SetActive (true);
	}

	public void ShowLanguageMismatch () {
		messageText.text = LocalizationManager.GetTermTranslation ("APPVERSION_NEWFIRMWARE_LANGUAGE");
		// The placeholder becomes the enum name of the device language, for example "French".
		messageText.text = messageText.text.Replace ("<language>", Application.systemLanguage.ToString ());
		buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_OK");
		SetOneButtonMode ();
		buttonOne.onClick.AddListener (scan.ContinueConnectFlow);
		gameObject.SetActive (true);
	}

	public void ShowNoLanguage () {
		messageText.text = LocalizationManager.GetTermTranslation ("FIRMWARE_NOTAVAILABLE_LANGUAGE");
		// This placeholder is filled with the firmware's language as translated by
		// FirmwareManager.
		messageText.text = messageText.text.Replace ("<name of firmware language>", FirmwareManager.instance.FirmwareLanguageTranslation ());
		buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_OK");
		SetOneButtonMode ();
		buttonOne.onClick.AddListener (scan.RestartScan);
		gameObject.SetActive (true);
	}

	public void ShowNeedFirstConnection () {
		messageText.text = LocalizationManager.GetTermTranslation ("FIRMWARE_CONNECT_FIRSTTIME");
		buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_OK");
		SetOneButtonMode ();
		buttonOne.onClick.AddListener (scan.RestartScan);
		gameObject.SetActive (true);
	}

	public void ShowNeedUpdateConnection () {
		messageText.text = LocalizationManager.GetTermTranslation ("FIRMWARE_CONNECT_UPDATEDOWNLOAD");
		buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_OK");
		SetOneButtonMode ();
		buttonOne.onClick.AddListener (scan.RestartScan);
		gameObject.SetActive (true);
	}

	public void ShowServerError () {
		messageText.text = LocalizationManager.GetTermTranslation ("FIRMWARE_CANTREACHSERVER");
		buttonOneLabel.text = LocalizationManager.GetTermTranslation ("BTN_OK");
		SetOneButtonMode ();
		buttonOne.onClick.AddListener (scan.RestartScan);
		gameObject.SetActive (true);
	}
}
