/*
 * Shows a TextNode's text on a button and, when clicked, passes that node to
 * buildBehavior.instance.CompleteTextDisplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDisplay : MonoBehaviour {
	public TextNode textNode;

	Button m_button;

	[SerializeField]
	Text m_text;

	public void Initialize(TextNode baseText)
	{
		textNode = baseText;

		m_button = GetComponent<Button>();
		m_button.onClick.AddListener(OnClick);

		m_text.text = textNode.text;
	}

	void OnClick()
	{
		buildBehavior.instance.CompleteTextDisplay(textNode);
	}
}
