/*
 * Toggles the button image between the sprite it started with and the button's pressed sprite on
 * each SwapButton call, giving it a latching on/off look.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSwap : MonoBehaviour {
	private Image m_image;
	private Button m_button;
	private Sprite m_storedSprite;

	private bool m_on;

	void Awake(){
		m_image = this.GetComponent<Image> ();
		m_button = this.GetComponent<Button> ();
		m_storedSprite = m_image.sprite;
	}

	public void SwapButton(){
		if (m_on) {
			m_image.sprite = m_storedSprite;
		} else {
			m_image.sprite = m_button.spriteState.pressedSprite;
		}
		m_on = !m_on;
	}
}
