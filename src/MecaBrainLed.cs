/*
 * A clickable LED toggle. Each click flips its on/off state, swaps the Image sprite, and reports
 * this LED's color and new state through onUpdatedState. SetColor sets which color is reported,
 * and initLed sets the starting state and also fires the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MecaBrainLed : MonoBehaviour
{
	public delegate void UpdatedState(BBMeccabrainLightEditor.color_led color, bool isActive);
	public Sprite OnSprite;
	public Sprite OffSprite;
	
	Button btn_meccabrain_led;

	bool active_led = false;
	Image sourceImage;
	BBMeccabrainLightEditor.color_led ledColor;

	public UpdatedState onUpdatedState;

	public void SetColor(BBMeccabrainLightEditor.color_led ledColor)
	{
		this.ledColor = ledColor;
	}

	void Awake()
	{
        btn_meccabrain_led = GetComponent<Button>();
        sourceImage = GetComponent<Image>();
		// The Button and Image components must sit on the same object as this script.
		btn_meccabrain_led.onClick.AddListener(OnClick);

    }

	public void initLed(bool isOn)
	{
		active_led = isOn;
		// Setting the initial state also notifies subscribers.
		ON_OFF_LED();
	}

	private void updateState()
	{
		if (onUpdatedState != null)
			onUpdatedState(ledColor, active_led);
	}

	private void LedOn()
	{
        sourceImage.sprite = OnSprite;
	}

	private void LedOff()
	{
        sourceImage.sprite = OffSprite;
	}

	void ON_OFF_LED()
	{
		if(active_led == true)
		{
			LedOn();
		}
		else 
		{
			LedOff();
		}

		updateState();
	}

	void OnClick()
	{
		active_led = !active_led;
		ON_OFF_LED();
	}

}
