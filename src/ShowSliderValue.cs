/*
 * Shows a 0 to 1 slider value as a rounded percentage, so 0.456 displays as 46%.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowSliderValue : MonoBehaviour
{
	public ShowSliderValue()
	{
	}

	public void UpdateLabel(float value)
	{
		Text label = GetComponent<Text>();

		if(null != label)
			label.text = Mathf.RoundToInt(value * 100) + "%";
	}

}
