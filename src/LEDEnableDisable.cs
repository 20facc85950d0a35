/*
 * Manages a panel of on/off toggles, the first child of this object, and reports their states.
 * Init sets the toggles, all off by default; OnOK collects every toggle into a new array, raises
 * LEDsChanged if it has subscribers and hides the panel, while OnCancel only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LEDEnableDisable : MonoBehaviour
{
   
    public delegate void LEDEnableDisableEvent(bool[] bools);
    public event LEDEnableDisableEvent LEDsChanged;

	private bool defaultToggle = false;
	public Toggle[] toggles;

    private static LEDEnableDisable _Instance;
    public static LEDEnableDisable Instance { get { return _Instance; } }
    public void Awake()
    {
        _Instance = this;
    }


    public int getToggleCount() 
    {
        return toggles.Length;
    }


	public void Init()
	{
		bool[] flags = new bool[toggles.Length];
		for (int i = 0; i < flags.Length; i++) 
		{
			flags[i] = defaultToggle;
		}
		Init (flags);
	}
    
	public void Init(bool[] flags)
	{
		int tLength = toggles.Length;
		
		// Copies only as many flags as both arrays hold, e.g. 3 flags for 5 toggles set the first
		// 3 and leave the other 2 unchanged.
		for (int i = 0; i < tLength && i < flags.Length; i++)
		{
			toggles[i].isOn = flags[i];
		}
	}

	public void OnOK()
	{

		bool[] flags=new bool[toggles.Length];
		for (int i = 0; i < toggles.Length; i++)
		{
			flags[i]=toggles[i].isOn;
		}
		if (LEDsChanged!=null)
		{
			LEDsChanged(flags);
		}
		
		transform.GetChild(0).gameObject.SetActive(false);
	}
	public void OnCancel()
	{	
		transform.GetChild(0).gameObject.SetActive(false);
	}

}
