/*
 * Asks an update server whether the app and the robot firmware need updating, building the query
 * from the status bytes and robot type held by BluetoothLE. Each answer is cached in PlayerPrefs,
 * keyed by the robot serial read from a UI Text, so CheckOfflineFirmware can replay it without a
 * network. Both check paths report through the same callback shape: (appStatus, appUpdate,
 * firmStatus, firmUpdate). A status of -300 marks a failed request, -100 means no robot is cached
 * and -200 means the cache does not match the current robot. The first instance is kept and later
 * copies destroy their GameObject in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using I2.Loc;

public class FirmwareManager : MonoBehaviour {

	/// <summary>
	/// Selects the development server in URLString instead of the production one.
	/// </summary>
	public bool devMode = false;

	private static FirmwareManager m_instance;
	private bool m_connected = false;

	[SerializeField]
	private BluetoothLE m_ble;

    // Firmware Update Message
    public int appStatus = 0;
    public bool appUpdate = false;
    public int firmStatus = 0;
    public bool firmUpdate = false;
    public bool languageMatch = true;

    // Formatted strings for PlayerPrefs
    static string F_RTYPE = "fRobotType";
    static string F_FIRM = "fFirmwareVersion";
    static string F_LANG = "fLanguage";
    /// <summary>
    /// App-wide keys (F_APPV, F_APP_MESS, F_APP_UP) are stored as they are, while the per-robot
    /// keys are prefixed with the serial from SerialString.
    /// </summary>
    static string F_APPV = "fAppVersion";
    static string F_FIRM_MESS = "fFirmwareMessage";
    static string F_APP_MESS = "fAppMessage";
    static string F_FIRM_UP = "fFirmwareUpdate";
    static string F_APP_UP = "fAppUpdate";

	public static FirmwareManager instance
	{
		get { return m_instance; }
	}

	public bool connected
	{
		get { return m_connected; }
	}

	void Awake()
	{
		// A second manager destroys its whole GameObject, not just this component, so the first
		// instance stays the singleton.
		if(m_instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
			
		m_instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		CheckInternetConnected();

	}

	/// <summary>
	/// Only NotReachable counts as offline; any other reachability counts as connected, and no
	/// request is sent to test it. The flag is set in Start and changes only when this method is
	/// called again.
	/// </summary>
	public void CheckInternetConnected()
	{
		switch (Application.internetReachability)
		{
		case NetworkReachability.NotReachable:
			m_connected = false;
			break;
		default:
			m_connected = true;
			break;
		}
	}

	/// <summary>
	/// Sends a GET to the /list-app endpoint and waits in a coroutine; the response or error is
	/// written to the log.
	/// </summary>
	public void GetAppVersions(Action<List<string>> versionCallback)
	{
		string URLFirmware = URLString() + "/list-app";

		WWW www = new WWW(URLFirmware);

		StartCoroutine(WaitForAppVersionRequest(www, versionCallback));
	}

	private IEnumerator WaitForAppVersionRequest(WWW www, Action<List<string>> versionCallback)
	{
		yield return www;
	
		// check for errors
		if (www.error == null)
		{
			Debug.Log("App Ok!: " + www.text);
		} 
		else
		{
			Debug.Log("App Error: " + www.error);
		}    
	}

	/// <summary>
	/// Builds the decision query from the robot's live state, for example
	/// "/decision?firm=V1.21&amp;app=&lt;bundle
	/// version&gt;&amp;lang=en_us&amp;type=G15&amp;platform=iOS". Parameter values are concatenated
	/// as they are, without escaping.
	/// </summary>
	public void CheckFirmware(Action<int,bool,int,bool> firmwareCallback)
	{
		string jsonFirm = "firm=" + FirmwareString() + "&";
		string jsonApp = "app=" + CurrentBundleVersion.version + "&";
		string jsonLang = "lang=" + LanguageCodeString() + "&";
		string jsonType = "type=" + RobotString() + "&";
		string jsonPlat = "platform=";
		// The platform is sent as iOS on iOS devices and as Android otherwise.
		jsonPlat += (Application.platform == RuntimePlatform.IPhonePlayer) ? "iOS" : "Android";
		string fullURL = URLString() + "/decision?" + jsonFirm + jsonApp + jsonLang + jsonType + jsonPlat;

		WWW www = new WWW(fullURL);

		StartCoroutine(WaitForFirmwareRequest(www, firmwareCallback));
	}

	private IEnumerator WaitForFirmwareRequest(WWW www, Action<int,bool,int,bool> firmwareCallback)
	{
		// Suspends the coroutine until the request completes, successfully or not.
		yield return www;
	
		// check for errors
		if (string.IsNullOrEmpty(www.error))
		{
			// If the reply lacks "soft" or "firm", or a field has the wrong JSON type, it is
			// reported to the callback as a failed request.
			try
			{
				JsonData jsonData = JsonMapper.ToObject(www.text);

				JsonData software = jsonData["soft"];
				JsonData firmware = jsonData["firm"];

				appStatus = (int)software["message"];
				appUpdate = (bool)software["update"];

				firmStatus = (int)firmware["message"];
				firmUpdate = (bool)firmware["update"];
			}
			catch (Exception e)
			{
				Debug.Log("FR Error: " + e.Message);
				if (firmwareCallback != null)
				{
					firmwareCallback.Invoke(-300,false,-300,false);
				}
				yield break;
			}

			// The cache is written only when a callback is supplied, and it is written before the
			// callback runs, so the callback already sees the new values through the Current*
			// getters.
			if (firmwareCallback != null)
			{
                // Save result for later...
				string serialNum = SerialString();
                PlayerPrefs.SetString(serialNum + F_RTYPE, RobotString());
                PlayerPrefs.SetString(serialNum + F_FIRM, FirmwareString());
                PlayerPrefs.SetString(serialNum + F_LANG, LanguageCodeString());
                PlayerPrefs.SetString(F_APPV, CurrentBundleVersion.version);
                PlayerPrefs.SetInt(serialNum + F_FIRM_MESS, firmStatus);
                PlayerPrefs.SetInt(F_APP_MESS, appStatus);
                PlayerPrefs.SetInt(serialNum + F_FIRM_UP, firmUpdate ? 1 : 0);
                PlayerPrefs.SetInt(F_APP_UP, appUpdate ? 1 : 0);

				firmwareCallback.Invoke(appStatus, appUpdate, firmStatus, firmUpdate);
			}
		} 
		else
		{
			Debug.Log("FR Error: " + www.error);
			if (firmwareCallback != null)
			{
				firmwareCallback.Invoke(-300,false,-300,false);
			}
		}    
	}

    /// <summary>
    /// Replays the last online answer without a request. The cache must exist for this robot, and
    /// its firmware, app version and language must equal the current ones. In the -100 and -200
    /// cases the update flags keep whatever values an earlier check left in the fields.
    /// </summary>
    public void CheckOfflineFirmware(Action<int, bool, int, bool> firmwareCallback)
    {
        string firmVersion = FirmwareString();
        string appVersion = CurrentBundleVersion.version;
        string language = LanguageCodeString();

        // PlayerPrefs.GetString returns an empty string when the key was never saved, so a robot
        // that has never been checked online gives -100.
        if (CurrentRobot() == string.Empty || CurrentRobot() == string.Empty || CurrentRobot() == null)
        {
            // -100 means no cached answer exists for this serial.
            appStatus = firmStatus = -100;
        }
        else if (firmVersion != CurrentFirmwareVersion() || appVersion != CurrentAppVersion() || language != CurrentLanguage())
        {
            // -200 means a cached answer exists but the firmware, app or language has changed
            // since it was stored.
            appStatus = firmStatus = -200;
        }
        else
        {
            appStatus = AppMessage();
            appUpdate = AppUpdate();
            firmStatus = FirmwareMessage();
            firmUpdate = FirmwareUpdate();
        }

        if (firmwareCallback != null)
        {
            firmwareCallback.Invoke(appStatus, appUpdate, firmStatus, firmUpdate);
        }
    }

	/// <summary>
	/// Joins status bytes 1 and 3 with no padding: bytes 1 and 21 give "V1.21", while 1 and 5 give
	/// "V1.5".
	/// </summary>
	public string FirmwareString()
	{
		return "V" + m_ble.status[1] + "."  + m_ble.status[3];
	}

    /// <summary>
    /// English display names for status byte 2, used only to compare against the system language in
    /// IsLanguageEqual.
    /// </summary>
    private string LanguageString()
    {
        string language = string.Empty;

        switch (m_ble.status[2])
        {
			case (int)BluetoothLE.ELanguageCode.US_ENGLISH: language = "English (US)"; break;
			case (int)BluetoothLE.ELanguageCode.UK_ENGLISH: language = "English (UK)"; break;
			case (int)BluetoothLE.ELanguageCode.FRENCH: language = "French"; break;
			case (int)BluetoothLE.ELanguageCode.ITALIAN: language = "Italian"; break;
			case (int)BluetoothLE.ELanguageCode.GERMAN: language = "German"; break;
			case (int)BluetoothLE.ELanguageCode.RUSSIAN: language = "Russian"; break;
			case (int)BluetoothLE.ELanguageCode.SWEDISH: language = "Swedish"; break;
			case (int)BluetoothLE.ELanguageCode.DUTCH: language = "Dutch"; break;
			case (int)BluetoothLE.ELanguageCode.NORWEGIAN: language = "Norwegian"; break;
			case (int)BluetoothLE.ELanguageCode.DANISH: language = "Danish"; break;
			case (int)BluetoothLE.ELanguageCode.JAPANESE: language = "Japanese"; break;

            default:
                language = "Unknown (" + m_ble.status[2] + ")";
                break;
        }

        return language;
    }

	/// <summary>
	/// Localized language name for status byte 2; US and UK English share one entry. Codes without
	/// a case return an untranslated "Unknown (n)".
	/// </summary>
	public string FirmwareLanguageTranslation()
	{
		string language = string.Empty;

		switch (m_ble.status[2])
		{
			case (int)BluetoothLE.ELanguageCode.US_ENGLISH:
			case (int)BluetoothLE.ELanguageCode.UK_ENGLISH:
				language = ScriptLocalization.Languages.English;
				break;
			case (int)BluetoothLE.ELanguageCode.FRENCH:
				language = ScriptLocalization.Languages.French;
				break;
			case (int)BluetoothLE.ELanguageCode.ITALIAN:
				language = ScriptLocalization.Languages.Italian;
				break;
			case (int)BluetoothLE.ELanguageCode.GERMAN:
				language = ScriptLocalization.Languages.German;
				break;
			case (int)BluetoothLE.ELanguageCode.RUSSIAN:
				language = ScriptLocalization.Languages.Russian;
				break;
			case (int)BluetoothLE.ELanguageCode.SWEDISH:
				language = ScriptLocalization.Languages.Swedish;
				break;
			case (int)BluetoothLE.ELanguageCode.DUTCH:
				language = ScriptLocalization.Languages.Dutch;
				break;
			case (int)BluetoothLE.ELanguageCode.NORWEGIAN:
				language = ScriptLocalization.Languages.Norwegian;
				break;
			case (int)BluetoothLE.ELanguageCode.DANISH:
				language = ScriptLocalization.Languages.Danish;
				break;
			
			default:
				language = "Unknown (" + m_ble.status[2] + ")";
				break;
		}

		return language;
	}

	/// <summary>
	/// Substring test against the enum name of the system language; for example, "English (UK)"
	/// contains "English", so both English variants match a device set to English.
	/// </summary>
	private bool IsLanguageEqual()
	{
		return LanguageString().Contains(Application.systemLanguage.ToString());
	}

	private bool IsSystemLanguageSupported()
	{
		bool result = false;

		switch (Application.systemLanguage)
		{
			case SystemLanguage.English:
			case SystemLanguage.French:
			case SystemLanguage.Italian:
			case SystemLanguage.Russian:
			case SystemLanguage.Swedish:
			case SystemLanguage.German:
			case SystemLanguage.Japanese:
			case SystemLanguage.Dutch:
			case SystemLanguage.Danish:
			case SystemLanguage.Norwegian:
			case SystemLanguage.Spanish:
				result = true;
				break;
		}

		return result;
	}

    /// <summary>
    /// Code sent as the lang query parameter and cached under F_LANG. Each call also resets
    /// languageMatch to true.
    /// </summary>
    private string LanguageCodeString()
    {
		string language = string.Empty;
		languageMatch = true;

        switch (m_ble.status[2])
        {
            case (int)BluetoothLE.ELanguageCode.US_ENGLISH: language = "en_us";
                break;
            case (int)BluetoothLE.ELanguageCode.UK_ENGLISH: language = "en_gb";
                break;
            case (int)BluetoothLE.ELanguageCode.FRENCH: language = "fr_fr";
                break;
            case (int)BluetoothLE.ELanguageCode.SPANISH: language = "es_es";
                break;
            case (int)BluetoothLE.ELanguageCode.ITALIAN: language = "it_it";
                break;
            case (int)BluetoothLE.ELanguageCode.GERMAN: language = "de_de";
                break;
            case (int)BluetoothLE.ELanguageCode.RUSSIAN: language = "ru_ru";
                break;
            case (int)BluetoothLE.ELanguageCode.SWEDISH: language = "se_se";
                break;
            case (int)BluetoothLE.ELanguageCode.DUTCH: language = "nl_nl";
                break;
            case (int)BluetoothLE.ELanguageCode.NORWEGIAN: language = "no_no";
                break;
            case (int)BluetoothLE.ELanguageCode.DANISH: language = "dk_dk";
                break;
            case (int)BluetoothLE.ELanguageCode.PORTUGUESE: language = "??_??";
                break;
            case (int)BluetoothLE.ELanguageCode.PORTUGUESE_BRAZIL: language = "??_??";
                break;
            case (int)BluetoothLE.ELanguageCode.JAPANESE: language = "jp_jp";
                break;
            case (int)BluetoothLE.ELanguageCode.SIMPLIFIED_CHINESE: language = "??_??";
                break;
            case (int)BluetoothLE.ELanguageCode.TRADITIONAL_CHINESE: language = "??_??";
                break;
            case (int)BluetoothLE.ELanguageCode.ENGLISH_US_EU: language = "us_eu";
                break;
            case (int)BluetoothLE.ELanguageCode.SPANISH_MEXICO: language = "es_mx";
                break;            

            default:
                language = "Unknown (" + m_ble.status[2] + ")";
                break;
        }

        return language;
    }

    /// <summary>
    /// The v0 and v1 variants report the same type string, so the server and the cache treat them
    /// as one model.
    /// </summary>
    private string RobotString()
    {
        string robot = string.Empty;

        switch (m_ble.robotType)
        {
			case (int)BluetoothLE.ERobotType.G15_KS: robot = "G15KS";
                break;
			case (int)BluetoothLE.ERobotType.G15_v0: 
			case (int)BluetoothLE.ERobotType.G15_v1: robot = "G15";
                break;
			case (int)BluetoothLE.ERobotType.G16_KS: robot = "G16KS";
                break;
			case (int)BluetoothLE.ERobotType.G16_v0: 
			case (int)BluetoothLE.ERobotType.G16_v1: robot = "G16";
                break;

            default:
                robot = "Unknown (" + m_ble.robotType + ")";
                break;
        }

        return robot;
    }

	/// <summary>
	/// devMode is read on every call, so changing it affects the next request.
	/// </summary>
	private string URLString()
	{
		string url = string.Empty;

		if(devMode)
		{
			url = "https://devapi.robot-updates.example";
		}
		else
		{
			url = "https://api.robot-updates.example";
		}
		return url;
	}

    /// <summary>
    /// Reads the robot name shown in the UI object "MeccaName" and strips the "Pelrolix " prefix to
    /// get the key. If the object or its Text is absent, the result is an empty string.
    /// GameObject.Find runs on every call, and each cache getter below calls this.
    /// </summary>
    public string SerialString()
    {
		string serial = string.Empty;
		GameObject mecca = GameObject.Find("MeccaName");

		if(mecca != null)
		{
			Text text = mecca.GetComponent<Text>();

			if(text != null)
			{
				serial = text.text.Replace("Pelrolix ", string.Empty);
			}
		}

		return serial;
    }

	public string CurrentRobot()
	{
        return PlayerPrefs.GetString(SerialString() + F_RTYPE);
    }

    public string CurrentFirmwareVersion()
    {
        return PlayerPrefs.GetString(SerialString() + F_FIRM);
    }

    public string CurrentAppVersion()
    {
        return PlayerPrefs.GetString(F_APPV);
    }

    public string CurrentLanguage()
    {
        return PlayerPrefs.GetString(SerialString() + F_LANG);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so an uncached robot reads as status 0.
    /// </summary>
    public int FirmwareMessage()
    {
		return PlayerPrefs.GetInt(SerialString() + F_FIRM_MESS);
    }

    public int AppMessage()
    {
        return PlayerPrefs.GetInt(F_APP_MESS);
    }

    /// <summary>
    /// Only the stored value 1 counts as true; a missing key reads as 0 and so as false.
    /// </summary>
    public bool FirmwareUpdate()
    {
		int result = PlayerPrefs.GetInt(SerialString() + F_FIRM_UP);
        return (result == 1);
    }

    public bool AppUpdate()
    {
        int result = PlayerPrefs.GetInt(F_APP_UP);
        return (result == 1);
    }

	public void RunTestBattery()
	{
	}

	/// <summary>
	/// Logs the server's list of robot types; the two coroutines below do the same for languages
	/// and firmware.
	/// </summary>
	private IEnumerator CheckAllTypes()
	{
		string url = URLString() + "/list-type";
		
		WWW www = new WWW(url);
		yield return www;
	
		if (www.error == null)
		{
			Debug.Log("Type Ok!: " + www.text);
		} 
		else
		{
			Debug.Log("Type Error: " + www.error);
		}
	}

	private IEnumerator CheckAllLanguages()
	{
		string url = URLString() + "/list-lang";
		
		WWW www = new WWW(url);
		yield return www;
	
		if (www.error == null)
		{
			Debug.Log("Lang Ok!: " + www.text);
		} 
		else
		{
			Debug.Log("Lang Error: " + www.error);
		}
	}

	private IEnumerator CheckAllFirmware()
	{
		string url = URLString() + "/list-firm";
		
		WWW www = new WWW(url);
		yield return www;
	
		if (www.error == null)
		{
			Debug.Log("Firmware Ok!: " + www.text);
		} 
		else
		{
			Debug.Log("Frimware Error: " + www.error);
		}
	}

	/// <summary>
	/// Sends a fixed decision query and logs the reply; FirmWareTest2 differs only in the app
	/// version it sends.
	/// </summary>
	private IEnumerator FirmWareTest1()
	{
		string url = URLString() + "/decision?firm=V1.21&app=1.49&lang=en_us&type=G15&platform=iOS";

		WWW www = new WWW(url);
		yield return www;
	
		// check for errors
		if (www.error == null)
		{
			Debug.Log("FT1 Ok!: " + www.text);
		} 
		else
		{
			Debug.Log("FT1 Error: " + www.error);
		}
	}

	private IEnumerator FirmWareTest2()
	{
		string url = URLString() + "/decision?firm=V1.21&app=2.12&lang=en_us&type=G15&platform=iOS";

		WWW www = new WWW(url);
		yield return www;
	
		// check for errors
		if (www.error == null)
		{
			Debug.Log("FT2 Ok!: " + www.text);
		} 
		else
		{
			Debug.Log("FT2 Error: " + www.error);
		}
	}
}
