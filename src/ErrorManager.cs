/*
 * Shows a component-error dialog when the connected robot's module configuration fails
 * DataChecks.RobotProperlyConfigured, and runs a one-shot callback once the problem clears or the
 * device disconnects. SetErrorCallback arms the callback. While it is set, Update re-checks every
 * frame: some robot types go to BluetoothLE.CheckForConfigError and the rest to
 * CheckForComponentError. The static instance is whichever object ran Awake last.
 */
using UnityEngine;

public class ErrorManager : MonoBehaviour {

	private static ErrorManager m_instance;

    [SerializeField]
    private GameObject m_errorComponentDialog;
	[SerializeField]
	private GameObject m_errorRescan;

	private System.Action m_errorClosed;

	public static ErrorManager instance
	{
		get { return m_instance; }
	}

    void Awake()
    {
        m_instance = this;
    }

    void Update()
    {
		// While a callback is pending, checking every frame lets the dialog close itself as soon
		// as the modules are fixed.
		if(m_errorClosed != null)
		{
			if(BluetoothLE.instance.robotType == (int)BluetoothLE.ERobotType.G15_v1 || 
				BluetoothLE.instance.robotType == (int)BluetoothLE.ERobotType.G15_KS || 
				BluetoothLE.instance.robotType == (int)BluetoothLE.ERobotType.G15_v0)
			{
				BluetoothLE.instance.CheckForConfigError();
			}
			else
			{
				CheckForComponentError();
			}
		}
        else if(m_errorComponentDialog.activeSelf && !BluetoothLE.instance.IsDeviceConnected())
		{
            // With no callback pending, a disconnect only hides the dialog.
            m_errorComponentDialog.SetActive(false);
            m_errorClosed = null;
        }
	}

    public bool CheckForComponentError()
    {
		// check for disconnect
		if(!BluetoothLE.instance.IsDeviceConnected())
		{
			// On disconnect the pending callback fires and is cleared, and true is returned
			// without running the configuration check.
			if(m_errorClosed != null)
			{
				m_errorClosed();
                m_errorClosed = null;
			}
            return true;
		}

        bool result = DataChecks.RobotProperlyConfigured();        
        // The dialog is visible exactly when the check fails.
        m_errorComponentDialog.SetActive(!result);
        if(result)
        {
            if (PageManagerSingleton.Instance != null && PageManagerSingleton.Instance.currentPelrolix != null)
            {
                PageManagerSingleton.Instance.currentPelrolix.AddModuleDescriptors(BluetoothLE.instance.config);
            }
            if(m_errorClosed != null)
            {
                m_errorClosed();
                m_errorClosed = null;
            }
        }
        else
        {
			// The rescan control is offered only when a callback is waiting or the scan page is
			// current.
			if((m_errorClosed != null) || (PageManagerSingleton.Instance != null && PageManagerSingleton.Instance.CurrentPage == PageManagerSingleton.PAGE.SCAN))
			{
				m_errorRescan.SetActive(true);
			}
			else
			{
				m_errorRescan.SetActive(false);
			}
        }
        return result;
    }

	public void HideComponentError()
	{
		if(m_errorComponentDialog.activeSelf)
		{
			m_errorComponentDialog.SetActive(false);
			m_errorRescan.SetActive(false);
		}
	}

    public void SetErrorCallback(System.Action errorCallback)
    {
        m_errorClosed = errorCallback;
    }
}
