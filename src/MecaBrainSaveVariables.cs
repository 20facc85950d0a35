/*
 * Copies the four LED states between the light editor and the IMeccaBrain component.
 * InitMeccaBrainEditor loads the states into the editor, and UpdateNode writes them back;
 * disabling this object triggers that write.
 */
using UnityEngine;
using UnityEngine.UI;

public class MecaBrainSaveVariables : NodeEditor
{
	public IMeccaBrain meccabrainComponent;

	[SerializeField]
	BBMeccabrainLightEditor mbLightEditor;

	void OnDisable()
	{
		UpdateNode();
	}

	public void UpdateNode()
	{
		// With no component attached there is nothing to write back.
		if (meccabrainComponent == null)
			return;
		
		this.meccabrainComponent.BlueBtn = mbLightEditor.GetStateForColor(BBMeccabrainLightEditor.color_led.BLUE);
		this.meccabrainComponent.GreenBtn = mbLightEditor.GetStateForColor(BBMeccabrainLightEditor.color_led.GREEN);
		this.meccabrainComponent.RedBtn = mbLightEditor.GetStateForColor(BBMeccabrainLightEditor.color_led.RED);
		this.meccabrainComponent.YellowBtn = mbLightEditor.GetStateForColor(BBMeccabrainLightEditor.color_led.YELLOW);
	}

	public void InitMeccaBrainEditor()
	{
		// The states are passed in the order blue, red, green, yellow.
		mbLightEditor.InitColorValues(meccabrainComponent.BlueBtn, meccabrainComponent.RedBtn, meccabrainComponent.GreenBtn, meccabrainComponent.YellowBtn);
	}
}
