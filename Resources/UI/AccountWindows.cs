// The account windows that LiteUIManager loads by name (UI/ + name): registration, log-in, forgotten
// password, the pending kid's account, the error and the two notices, each with the references its class
// reads and the buttons it answers.
using I2.Loc;
using UnityEngine;
using static NorroZoAccountUIPrefab;
using static Prefab;

/// <summary>
/// Every window method tagged with Prefab builds its window's object tree under a new root and
/// returns it through Window, so each one starts inactive. The strings given to Set name fields on
/// the window's class, and the strings given to Option name the methods its buttons call.
/// </summary>
public static class AccountWindowsPrefab
{
	[Prefab("UI/NorroZoRegistrationUI")]
	static GameObject Registration()
	{
		var ui = Add<NorroZoRegistrationUI>(null, "NorroZoRegistrationUI");
		var content = Add(ui.gameObject, "Content");
		var input = Add(content, "AccountInput");
		// Three step sprites are named Step1 to Step3, so index i gets the name Step(i+1), and the
		// whole array becomes stepDisplay.
		var steps = new UISprite[3];
		for (int i = 0; i < steps.Length; i++)
			steps[i] = Add<UISprite>(input, "Step" + (i + 1));
		// Passing true adds the ConfirmPassword field, which the log-in window leaves out.
		var login = Credentials(input, true);
		var date = Add<DateDropdownComponent>(input, "BirthDate");
		var day = Add<UIScrollablePopupList>(date.gameObject, "Day");
		// The day list is filled with "1" through "31" when the window is built, while the month
		// and year lists get no items here.
		for (int i = 1; i <= 31; i++)
			day.items.Add(i.ToString());
		// Choosing a month fits the day list to it; choosing a year decides adult or kid.
		var month = Add<UIScrollablePopupList>(date.gameObject, "Month");
		// The delegate names the DateDropdownComponent method as a string, so that method must
		// keep this exact name.
		month.onChange.Add(new EventDelegate(date, "UpdateMonth"));
		Set(date, "month", month);
		Set(date, "day", day);
		var year = Add<UIScrollablePopupList>(date.gameObject, "Year");
		year.onChange.Add(new EventDelegate(date, "OnYearSelect"));
		Set(date, "year", year);
		var next = Add(input, "Continue");
		// Continue is a plain object holding the ContinueButton. That same object is later handed
		// to the window as loginButton.
		Option(next, "ContinueButton", "Continue", ui, "OnContinue");
		var expanded = Add<UITable>(input, "Expanded");
		var title = Add<UILabel>(expanded.gameObject, "EmailTitle", typeof(Localize));
		// The title text is looked up once, here, in whatever language LocalizationManager has
		// when the window is built.
		title.text = LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_YOUREMAIL");
		var email = Add<UIInput>(expanded.gameObject, "Email", typeof(UILabel));
		// The input's own UILabel becomes its label, and that label, not the UIInput, is what the
		// window receives as emailInput.
		email.label = email.GetComponent<UILabel>();
		var parent = Add(expanded.gameObject, "ParentLabel");
		var optIn = Add<UIToggle>(expanded.gameObject, "EmailOptIn", typeof(UILabel));
		optIn.GetComponent<UILabel>().text = "Send me news";
		var terms = Add<UIToggle>(expanded.gameObject, "Terms", typeof(UILabel));
		terms.GetComponent<UILabel>().text = "I accept the terms of service";
		Option(expanded.gameObject, "TermsOfService", "Terms of service", ui, "ShowTermsOfService");
		Option(expanded.gameObject, "CreateAccount", "Create account", ui, "CreateAccount");
		var confirmation = Add(content, "Confirmation");
		var confirmName = Add<UILabel>(confirmation, "ConfirmUsername");
		Option(confirmation, "LogInNow", "Log in", ui, "LoginToSM");
		// The confirmation part, with its user name label and log-in button, starts inactive
		// inside Content.
		confirmation.SetActive(false);
		Option(ui.gameObject, "RegistrationBack", "Back", ui, "ReturnToAccountSelect");
		Option(ui.gameObject, "RegistrationHelp", "Help", ui, "ShowHelpShift");
		Set(ui, "loginInfo", login);
		Set(ui, "inputDate", date);
		Set(ui, "expandedGO", expanded.gameObject);
		Set(ui, "expandedContainer", expanded);
		Set(ui, "parentLabel", parent);
		Set(ui, "emailTitle", title);
		Set(ui, "emailInput", email.label);
		Set(ui, "termsToggle", terms);
		Set(ui, "emailOptInToggle", optIn);
		Set(ui, "loginButton", next);
		Set(ui, "accountInput", input);
		Set(ui, "confirmation", confirmation);
		Set(ui, "confirmUsername", confirmName);
		Set(ui, "stepDisplay", steps);
		Set(ui, "contentPanel", content);
		return Window(ui);
	}

	// The user name and password fields (LoginCredentials), with the repeated password when asked.
	static LoginCredentials Credentials(GameObject parent, bool confirm)
	{
		var login = Add<LoginCredentials>(parent, "Credentials");
		Set(login, "username", Add<UIInput>(login.gameObject, "Username"));
		Set(login, "password", Add<UIInput>(login.gameObject, "Password"));
		if (confirm)
			Set(login, "confirmPassword", Add<UIInput>(login.gameObject, "ConfirmPassword"));
		// The user name warning is created inactive and handed to LoginCredentials as
		// usernameWarning.
		var warning = Add(login.gameObject, "UsernameWarning");
		warning.SetActive(false);
		Set(login, "usernameWarning", warning);
		return login;
	}

	[Prefab("UI/NorroZoLoginUI")]
	static GameObject Login()
	{
		var ui = Add<NorroZoLoginUI>(null, "NorroZoLoginUI");
		var input = Add(ui.gameObject, "LoginInput");
		// Passing false means the log-in window's credentials have only the user name and password
		// fields.
		Set(ui, "loginInfo", Credentials(input, false));
		Option(input, "Submit", "Log in", ui, "AttemptLogin");
		Option(input, "ForgotPassword", "Forgot password", ui, "ForgotPassword");
		Option(input, "LoginHelp", "Help", ui, "ShowHelpShift");
		// The window receives this label's GameObject as loggingInUI, not the UILabel itself.
		var logging = Add<UILabel>(ui.gameObject, "LoggingIn");
		logging.text = "Logging in";
		var back = Add(ui.gameObject, "Back");
		Option(back, "LoginBack", "Back", ui, "ReturnToAccountSelect");
		Set(ui, "inputUI", input);
		Set(ui, "loggingInUI", logging.gameObject);
		Set(ui, "backBtn", back);
		return Window(ui);
	}

	[Prefab("UI/ForgotPasswordUI")]
	static GameObject ForgotPassword()
	{
		var ui = Add<ForgotPasswordUI>(null, "ForgotPasswordUI");
		var input = Add(ui.gameObject, "ResetInput");
		Set(ui, "username", Add<UIInput>(input, "ResetUsername"));
		// Send is a container, and the window receives its GameObject as sendUsernameButton.
		var send = Add(input, "Send");
		Option(send, "SendUsername", "Send", ui, "SendUsername");
		// The not-found notice sits inactive inside the input part, while the sent notice is an
		// inactive child of the root and becomes resultsWindow.
		Set(ui, "userNotFound", Notice(input, "UserNotFound", "No account has this user name.", false));
		Set(ui, "inputWindow", input);
		Set(ui, "resultsWindow", Notice(ui.gameObject, "ResetSent", "We sent you an e-mail to reset your password.", false));
		Set(ui, "sendUsernameButton", send);
		Option(ui.gameObject, "ResetClose", "Close", ui, "Close");
		return Window(ui);
	}

	[Prefab("UI/PendingAccountUI")]
	static GameObject Pending()
	{
		var ui = Add<PendingAccountUI>(null, "PendingAccountUI");
		// The body holds the <X> days placeholder that UpdateDays fills.
		var body = Add<UILabel>(ui.gameObject, "Body");
		// The body text is resolved once from its term when the window is built.
		body.text = LocalizationManager.GetTermTranslation("SMAccount/PENDINGACCOUNT_BODY");
		Set(ui, "bodyLabel", body);
		Option(ui.gameObject, "PendingOK", "OK", ui, "Close");
		return Window(ui);
	}

	[Prefab("UI/ErrorWindow")]
	static GameObject Error()
	{
		var ui = Add<ErrorWindowUI>(null, "ErrorWindow");
		Set(ui, "errorLabel", Add<UILabel>(ui.gameObject, "ErrorMessage"));
		Option(ui.gameObject, "ErrorOK", "OK", ui, "Close");
		return Window(ui);
	}

	[Prefab("UI/CantReachSMServersUI")]
	static GameObject CantReach()
	{
		return Message("CantReachSMServersUI", "Cannot reach the account servers. Check your connection and try again.");
	}

	[Prefab("UI/DeletedAccountUI")]
	static GameObject Deleted()
	{
		return Message("DeletedAccountUI", "This account was not approved in time and has been removed.");
	}

	// A window that shows a message until its OK closes it.
	static GameObject Message(string name, string text)
	{
		// These windows use ADisplayWindow itself rather than a subclass of their own.
		var ui = Add<ADisplayWindow>(null, name);
		// The message label is active, so it shows as soon as the window root is activated.
		Notice(ui.gameObject, "Message", text, true);
		// Replace removes every "UI" in the name, so "CantReachSMServersUI" gives the button name
		// "CantReachSMServersOK" and "DeletedAccountUI" gives "DeletedAccountOK".
		Option(ui.gameObject, name.Replace("UI", "") + "OK", "OK", ui, "Close");
		return Window(ui);
	}

	/// <summary>
	/// Notice returns the label's GameObject, active only when shown is true.
	/// </summary>
	static GameObject Notice(GameObject parent, string name, string text, bool shown)
	{
		var label = Add<UILabel>(parent, name);
		label.text = text;
		label.gameObject.SetActive(shown);
		return label.gameObject;
	}

	// A window is hidden until the UI manager opens it.
	static GameObject Window(ADisplayWindow ui)
	{
		// Only the root is deactivated, so children keep the active states set while the window
		// was built.
		ui.gameObject.SetActive(false);
		return ui.gameObject;
	}
}
