/*
 * Each frame, pushes the fade slider value and the colour wheel's colour into bbNode when one is
 * assigned; SetValues loads starting values into the same controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class eyeLightEditor : MonoBehaviour
{
	public CreateLedServo bbNode;

    public Slider fadeSlider;
    public ColorWheelReader WheelImage;

    private Color selectedColor;

	public Color GetSelectedColor()
	{
		return WheelImage.color;
	}

	public float GetFadeValue()
	{
		return fadeSlider.value;
	}

	void Update() 
	{
		if (bbNode != null) {
			bbNode.fadeValue = fadeSlider.value;
			bbNode.wheelImageColor = WheelImage.color;
		}
	}

	public void SetValues(Color color, float fadeValue)
	{
		fadeSlider.value = fadeValue;
		WheelImage.color = color;
	}
}
