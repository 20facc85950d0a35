/*
 * Holds four on/off LED states, in blue, red, green, yellow order, for a Meccabrain light and
 * copies each change into the bound node. Awake gives each child MecaBrainLed a colour by its
 * position and subscribes SetLedState to its change event.
 */
using UnityEngine;

public class BBMeccabrainLightEditor : MonoBehaviour
{
	public CreateLedServo bbNode;

	public enum color_led {BLUE=0,RED,GREEN,YELLOW}
	public GameObject LedsPanel;
	MecaBrainLed[] leds;
	bool[] colorIsOn = new bool[4];
	
	void Awake()
	{
		leds = LedsPanel.GetComponentsInChildren<MecaBrainLed>( );
		for(int i = 0; i < leds.Length; i++)
		{
			leds[i].SetColor( (color_led)i);
			leds[i].onUpdatedState += SetLedState;
		}
	}
	
	/// <summary>
	/// Uses leds[0] to leds[3], so the panel needs at least four LED children in enum order.
	/// </summary>
	public void InitColorValues( bool blueIsOn, bool redIsOn, bool greenIsOn, bool yellowIsOn )
	{
		colorIsOn[0] = blueIsOn;
		leds[0].initLed( blueIsOn );
		
		colorIsOn[1] = redIsOn;
		leds[1].initLed( redIsOn );

		colorIsOn[2] = greenIsOn;
		leds[2].initLed( greenIsOn );

		colorIsOn[3] = yellowIsOn;
		leds[3].initLed( yellowIsOn );
	}
	
	public void SetLedState( color_led ledColor, bool state )
	{
		// The local state changes even without a node; the node's flag is only written when bbNode
		// is set.
		colorIsOn[(int)ledColor] = state;
		
		//Saving the values...
		if(bbNode != null)
		{
			//Save off the states...
			switch(ledColor)
			{
				case color_led.BLUE:
					bbNode.BlueBtn = state;
					break;
				
				case color_led.RED:
					bbNode.RedBtn = state;
					break;
				
				case color_led.GREEN:
					bbNode.GreenBtn = state;
					break;
				
				case color_led.YELLOW:
					bbNode.YellowBtn = state;
					break;
			}
		}

		//Play the sfx...
		if( sfxManager.instance != null ) {
            sfxManager.instance.soundList[15].Play();
		}
    }

	public bool GetStateForColor( color_led ledColor )
	{
		return colorIsOn[(int)ledColor];
	}
}
