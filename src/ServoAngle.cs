/*
 * One numbered angle entry in a dropdown: it shows its index with a degree sign, and a click tells
 * the ServoAnglePanel four levels up which index was chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServoAngle : MonoBehaviour {
	public int index;
	private Text indexUI;
	private Button btn;
	private ServoAnglePanel panel;

	void Awake() {
		panel = transform.parent.parent.parent.parent.GetComponent<ServoAnglePanel>();
		indexUI = indexUI == null ? gameObject.AddComponent<Text>() : GetComponent<Text>();
		btn = btn == null ? gameObject.AddComponent<Button>() : GetComponent<Button>();
		indexUI.alignment = TextAnchor.UpperCenter;
		indexUI.resizeTextForBestFit = true;
		indexUI.resizeTextMinSize = 8;
		btn.onClick.AddListener(OnClick);
	}

	private void OnClick() {
		panel.HideDropdownMenu(index);
	}

	/// <summary>
	/// The font comes from the caller; index 90 shows as "90º".
	/// </summary>
	public void SetValues(int index, Font font) {
		this.index = index;
		indexUI.font = font;
		indexUI.text = index + "º";
	}
}
