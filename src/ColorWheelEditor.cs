/*
 * Holds a destroy button and a fade slider for a color-wheel editor panel.
 */
using UnityEngine;
using UnityEngine.UI;
	
public class ColorWheelEditor : MonoBehaviour {

	public Button btn_destroyThis;
	public Slider fadeDuration;

	void FingerDownOnPicker(bool down)
	{
		if (down == true)
		{
		}
	}
}
