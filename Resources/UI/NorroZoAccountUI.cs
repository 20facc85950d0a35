// The account window prefab (UI/NorroZoAccountUI): the choice to create an account, log in or skip,
// and the log-in animation shown while a saved account logs in.
using UnityEngine;
using static Prefab;

public static class NorroZoAccountUIPrefab
{
	[Prefab("UI/NorroZoAccountUI")]
	static GameObject Build()
	{
		var ui = Add<NorroZoAccountUI>(null, "NorroZoAccountUI");
		var options = Add(ui.gameObject, "AccountOptions");
		Option(options, "CreateAccount", "Create an account", ui, "GoToRegistration");
		Option(options, "LogIn", "Log in", ui, "ShowLogin");
		Option(options, "Skip", "Skip", ui, "SkipButtonPressed");
		Option(options, "Help", "Help", ui, "ShowHelpShift");
		options.SetActive(false);
		var loginAnim = Add<UILabel>(ui.gameObject, "LoginAnim");
		loginAnim.text = "Logging in";
		Set(ui, "accountOptions", options);
		Set(ui, "loginAnim", loginAnim.gameObject);
		ui.gameObject.SetActive(false);
		return ui.gameObject;
	}

	// A button of the account windows: calls target.method on a tap, with its label.
	public static void Option(GameObject parent, string name, string label, Object target, string method)
	{
		Button(parent, name, target, method).gameObject.AddComponent<UILabel>().text = label;
	}
}
