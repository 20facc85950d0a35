/*
 * Shows a localized login label followed by the saved username. The text is refreshed in Awake and
 * on every enable, and the text from the scene is restored on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplaceUsername : MonoBehaviour {
	[SerializeField]

	Text usernameText;

	string startingString = string.Empty;
	void Awake(){
		startingString = usernameText.text;
		UpdateUsername ();
	}

	void OnEnable(){
		UpdateUsername ();
	}

    void OnDisable()
    {
        usernameText.text = startingString;
    }
	public void UpdateUsername(){
        usernameText.text = string.Empty;
        string login = I2.Loc.LocalizationManager.GetTermTranslation("INFO_NORROZOLOGINUSERNAME");
        // Falls back to the literal "<USERNAME>" when no Username preference is stored.
        login += " " + PlayerPrefs.GetString("Username", "<USERNAME>");
        usernameText.text += login;
		Debug.Log ("Updated Username to: " + usernameText.text);
	}
}
