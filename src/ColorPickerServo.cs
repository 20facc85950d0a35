/*
 * Drives a popup panel, the first child of this object, for choosing a set of on/off toggles and
 * one color button, marked by moving a check image onto the chosen button. Awake exposes the
 * latest instance through the static Instance property. Start subscribes to each button's
 * ColorButton click event, briefly activating the panel and then leaving it hidden. OnOK gathers
 * the toggle states and the selected button's image color, raises OnSettingsChanged when it has
 * subscribers, and hides the panel; OnCancel only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPickerServo : MonoBehaviour
{
	public Toggle[] toggles;
	public Button[] buttons;
	public Image check;

	public Button selectedButton;

	public delegate void ColorPickerServoEvent(bool[] servos, Color color);
	public event ColorPickerServoEvent OnSettingsChanged;

	private static ColorPickerServo _Instance;
	public static ColorPickerServo Instance { get { return _Instance; } }

	private bool defaultToggle = true;
	private int defaultColor = 7;

	public int getToggleCount() { return toggles.Length; } 


	void Awake()
	{
		_Instance = this;
	}

	public void Init()
	{
		bool[] flags = new bool[toggles.Length];
		for (int i = 0; i < flags.Length; i++)
		{
			flags[i] = defaultToggle;
		}
		Init(flags, defaultColor);
	}

	public void Init(bool[] flags, int color)
	{
		int tLength = toggles.Length;

		// Only as many flags as both arrays hold are copied; extra toggles keep their state.
		for (int i = 0; i < tLength && i < flags.Length; i++)
		{
			toggles[i].isOn = flags[i];
		}

		// Out-of-range indices are pulled into 0..7, e.g. 12 becomes 7, so buttons needs at least
		// eight entries.
		color = Mathf.Clamp(color, 0, 7);

		check.transform.position = buttons[color].transform.position;
		selectedButton = buttons[color];
	}

	// Use this for initialization
	void Start()
	{
		transform.GetChild(0).gameObject.SetActive(true);
		foreach (Button b in buttons)
		{
			ColorButton col_but = b.GetComponent<ColorButton>();
			col_but.OnClickEvent += OnColorButtonClicked;
		}
		transform.GetChild(0).gameObject.SetActive(false);
		selectedButton = buttons[0];
	}
	
	public void OnColorButtonClicked(Button B)
	{
		check.transform.position = B.transform.position;
		selectedButton = B;
	}

	public void OnOK()
	{
		if (OnSettingsChanged != null)
		{
			bool[] flags = new bool[toggles.Length];
			for (int i = 0; i < toggles.Length; i ++)
			{
				flags[i] = toggles[i].isOn;
			}
			Color col = selectedButton.image.color;

			OnSettingsChanged(flags, col);
		}

		transform.GetChild(0).gameObject.SetActive(false);
	}

	public void OnCancel()
	{
		transform.GetChild(0).gameObject.SetActive(false);
	}

	public void Open()
	{
		transform.GetChild(0).gameObject.SetActive(true);
	}

}
