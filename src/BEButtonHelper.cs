/*
 * A selectable button that keeps a highlight object in step with its selected flag. Setting
 * selected to true also reports the button through onSelected.
 */
using UnityEngine;



public class BEButtonHelper : MonoBehaviour
{
	public delegate void OnSelected(BEButtonHelper item);



	bool m_selected;

	[SerializeField]

	GameObject m_highlight;



	public OnSelected onSelected;



	void Awake ()
	{

		m_highlight.SetActive (m_selected);

	}



	public bool selected
	{
		get
		{
			return m_selected;
		}

		set
		{
			m_selected = value;

			if (m_selected && onSelected != null)
			{
				onSelected (this);
			}

			m_highlight.SetActive (m_selected);
		}
	}


	public void OnClick()
	{
		selected = true;
	}
}
