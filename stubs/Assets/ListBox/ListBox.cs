// Stand-in for the ListBox kit's drop-down list: options (each a shown text and a value), the selected
// index and value, and onValueChanged raised when the selection changes. Its delegates sit in
// src/Swrve/GeneratedFiles.cs.
using UnityEngine;

public class ListBox : MonoBehaviour
{
	public ValueChangedMethod onValueChanged;

	string[] m_texts = new string[0];
	string[] m_values = new string[0];
	int m_selected = -1;

	// The shown texts; set directly, each text is also its value.
	public string[] optionStrings
	{
		get { return m_texts; }
		set
		{
			m_texts = value ?? new string[0];
			m_values = m_texts;
			m_selected = -1;
		}
	}

	public string valueString
	{
		get { return m_selected >= 0 ? m_values[m_selected] : null; }
	}

	public int valueInt
	{
		get { return m_selected >= 0 ? int.Parse(m_values[m_selected]) : 0; }
	}

	public void SetOptions(string[] options)
	{
		optionStrings = options;
	}

	public void SetOptions(int[] values, string[] texts)
	{
		optionStrings = texts;
		m_values = System.Array.ConvertAll(values, v => v.ToString());
	}

	// The title is only drawn, so it is not kept.
	public void SetTitle(string title)
	{
	}

	public int GetSelectedIndex()
	{
		return m_selected;
	}

	// An index outside the options clears the selection.
	public void SetSelectedIndex(int index)
	{
		if (index < 0 || index >= m_texts.Length)
		{
			index = -1;
		}
		if (index == m_selected)
		{
			return;
		}
		m_selected = index;
		if (onValueChanged != null)
		{
			onValueChanged(this);
		}
	}

	public void SetValue(string value)
	{
		SetSelectedIndex(System.Array.IndexOf(m_values, value));
	}

	public void SetValue(int value)
	{
		SetValue(value.ToString());
	}
}
