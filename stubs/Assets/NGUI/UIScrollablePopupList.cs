// Stand-in for the NGUI kit's UIScrollablePopupList: a drop-down holding its items and the chosen value;
// choosing a value runs onChange. Its open list is drawing, so closing it changes nothing held here.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollablePopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string m_value;

	public string value
	{
		get { return m_value; }
		set
		{
			if (m_value != value)
			{
				m_value = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	public void Close()
	{
	}
}
