/*
 * Text-entry dialog that blocks typed punctuation other than underscore and hyphen. On save it
 * fires dialogSuccess with the entered text, on cancel with false; both then clear listeners and
 * hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenameModuleDialog : ModalDialog
{
	public InputField input;
	public Button save;
	public Button cancel;

	public string Default {
		get {
			return input.text;
		}
		set {
			input.text = value;
		}
	}

	public char ValidateInput(string text, int charIndex, char addedChar) {
		// allow underscore and hyphens but not other special characters
		if(addedChar != '_' && addedChar != '-' && char.IsPunctuation(addedChar)) {
			// Returning the null character makes the input field drop the keystroke.
			addedChar = (char)0;
		}
		return addedChar;
	}

	void Start() {
		input.onValidateInput += ValidateInput;

		save.onClick.AddListener(ClickSave);
		cancel.onClick.AddListener(ClickCancel);
	}

	void ClickSave() {
		dialogSuccess.FireEvent(true, input.text);
		dialogSuccess.ClearListeners();
		Show(false);
	}

	void ClickCancel() {
		dialogSuccess.FireEvent(false, null);
		dialogSuccess.ClearListeners();
		Show(false);
	}
}
