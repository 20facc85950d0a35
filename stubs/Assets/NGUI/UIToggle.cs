// Stand-in for the NGUI kit's UIToggle: a check box holding its state; a tap flips it.
using UnityEngine;
using UnityEngine.EventSystems;

public class UIToggle : MonoBehaviour, IPointerClickHandler
{
	public bool value;

	public void OnPointerClick(PointerEventData eventData)
	{
		value = !value;
	}
}
