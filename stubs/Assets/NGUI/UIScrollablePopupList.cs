// Stand-in for the NGUI kit's UIScrollablePopupList: a drop-down holding its items and the chosen value,
// and the calls made when the user chooses an entry (onChange). Its open list is drawing, so closing it
// changes nothing held here.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollablePopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public void Close()
	{
	}
}
