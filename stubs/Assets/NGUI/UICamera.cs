// Stand-in for the NGUI kit's UICamera: the object holding the input focus; an input field has the focus
// while it is the selected object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject;

	public static bool inputHasFocus
	{
		get { return selectedObject != null && selectedObject.GetComponent<UIInput>() != null; }
	}
}
