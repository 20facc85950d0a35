// Stand-in for the NGUI kit's UIInput: a text field holding what was typed and showing it in its label;
// selecting it gives it the input focus (UICamera.selectedObject).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	[SerializeField] string mValue = string.Empty;

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? string.Empty;
			if (label != null)
			{
				label.text = mValue;
			}
		}
	}

	// The kit's older name for value.
	public string text
	{
		get { return value; }
	}

	public bool isSelected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value)
			{
				UICamera.selectedObject = gameObject;
			}
			else if (isSelected)
			{
				UICamera.selectedObject = null;
			}
		}
	}
}
