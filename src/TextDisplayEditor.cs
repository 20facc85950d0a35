/*
 * Edits a TextNode's text through an input field, copying every edit into both the node and a
 * scalable label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDisplayEditor : NodeEditor {
	TextNode m_tn;

	[SerializeField]
	InputField m_inputField;

	[SerializeField]
	Text scalableText;

	/// <summary>
	/// ClearTextOnClick empties the field only while the label still shows this placeholder, which
	/// is also TextNode's initial text.
	/// </summary>
	string startingText = "Input Text Here";

	public void SetTrigger(TextNode triggeringTextNode)
	{
		m_tn = triggeringTextNode;

		m_inputField.Select();
		m_inputField.ActivateInputField();
		m_inputField.text = m_tn.text;
		UpdateText();
	}

	public void UpdateText()
	{
		scalableText.text = m_inputField.text;
		m_tn.text = m_inputField.text;
	}

	public void ClearTextOnClick(){

		if (scalableText.text == startingText) {
			m_inputField.text = string.Empty;		
		}
	}
}
