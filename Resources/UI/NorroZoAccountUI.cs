// The account window prefab (UI/NorroZoAccountUI): the choice to create an account, log in or skip,
// and the log-in animation shown while a saved account logs in.
using UnityEngine;
using UnityEngine.UI;

public static class NorroZoAccountUIPrefab
{
	[Prefab("UI/NorroZoAccountUI")]
	static GameObject Build()
	{
		var window = new GameObject("NorroZoAccountUI");
		var ui = window.AddComponent<NorroZoAccountUI>();
		var options = Child(window, "AccountOptions");
		Option(options, "CreateAccount", "Create an account", ui, "GoToRegistration");
		Option(options, "LogIn", "Log in", ui, "ShowLogin");
		Option(options, "Skip", "Skip", ui, "SkipButtonPressed");
		Option(options, "Help", "Help", ui, "ShowHelpShift");
		options.SetActive(false);
		var loginAnim = Child(window, "LoginAnim");
		loginAnim.AddComponent<UILabel>().text = "Logging in";
		typeof(NorroZoAccountUI).GetField("accountOptions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(ui, options);
		typeof(NorroZoAccountUI).GetField("loginAnim", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(ui, loginAnim);
		window.SetActive(false);
		return window;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	static void Option(GameObject parent, string name, string label, Object target, string method)
	{
		var option = Child(parent, name);
		option.AddComponent<Button>().onClick.AddPersistentListener(target, method);
		option.AddComponent<UILabel>().text = label;
	}
}
