// Accounts from the account window, with the server stand-in started by each test: register, log
// in, log in again after a restart, log out; then the errors the windows answer with.
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the account windows with App.Do command lists against a Services server made in each
/// test, then checks what show prints, the Username key in PlayerPrefs and, once, the server's
/// request log. Registration supplies the shared first step of signing up, and Registered creates
/// an account over HTTP beforehand so the app meets a taken name or a password to check. Every test
/// builds its own server and App, and App starts in a fresh data folder.
/// </summary>
public class AccountTests
{
	// Fills in the first step of the registration window and goes on to the e-mail.
	static string[] Registration(string name, string password, string year)
	{
		// The list ends on a one-second wait after ContinueButton, because every caller goes on
		// with the e-mail step.
		return new[] { "wait 3", "tap CreateAccount", "wait 1", "type Username " + name, "type Password " + password,
			"type ConfirmPassword " + password, "type Year " + year, "tap ContinueButton", "wait 1" };
	}

	// An account the server already holds, registered by someone else.
	static void Registered(Services server, string name, string password, string email)
	{
		// The fields of an adult registration, posted straight to the server so the account exists
		// before the app is driven.
		var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "userName", name }, { "password", password },
			{ "confirmPassword", password }, { "dateOfBirth", "3/14/1990" }, { "email", email } });
		// Result blocks until the reply arrives, and EnsureSuccessStatusCode throws on a
		// non-success status, so a refused setup fails the test here.
		using (var client = new HttpClient())
			client.PostAsync(server.url + "/account/register/adult", form).Result.EnsureSuccessStatusCode();
	}

	[Fact]
	public void RegisterLogInAgainAfterARestartAndLogOut()
	{
		using (var server = new Services(0))
		using (var app = new App(server.url))
		{
			app.Do(Registration("ann", "secret1", "1990"));
			string confirmed = app.Do("type Email ann@example.com", "tap Terms", "tap CreateAccount", "wait 2", "show Confirmation");
			Assert.Contains("ConfirmUsername  \"ann\"", confirmed);
			app.Do("tap LogInNow", "wait 2");
			// The test takes show printing only the UIManager line to mean no account window is
			// left open after logging in.
			Assert.Equal("UIManager\n", app.Do("show UIManager"));
			// The name stays in PlayerPrefs; the restart below expects the app to log in with it
			// without typing.
			Assert.Equal("ann", PlayerPrefs.GetString("Username"));

			// The splash (2 s), the log-in request and the page's opening.
			app.Restart(server.url);
			app.Do("wait 4");
			Assert.Equal("UIManager\n", app.Do("show UIManager"));
			Assert.Contains("ScanButton", app.Do("show ScanningPage"));

			string loggedOut = app.Do("wait 1", "tap HelpButton", "wait 1", "tap LogoutButton", "wait 1", "show UIManager");
			Assert.Contains("LogIn  \"Log in\"", loggedOut);
			Assert.False(PlayerPrefs.HasKey("Username"));
		}
	}

	[Fact]
	public void TheDayListFollowsTheMonthAndTheYearChosenLastDecidesAdultOrKid()
	{
		using (var server = new Services(0))
		using (var app = new App(server.url))
		{
			var requests = new System.IO.StringWriter();
			// The server writes its requests to this writer; the end of the test reads it for the
			// registration route.
			server.log = requests;
			app.Do("wait 3", "tap CreateAccount", "wait 1", "type Username bob", "type Password secret1", "type ConfirmPassword secret1",
				"type Day 31", "type Month February", "type Year 1990", "tap ContinueButton", "wait 1");
			// Day 31 is typed before February 1990, which has 28 days, so the list shrinks to 28
			// items and the chosen day falls back to 28.
			Assert.Equal(28, Commands.Find("Day").GetComponent<UIScrollablePopupList>().items.Count);
			Assert.Equal("Day  choice \"28\"\n", app.Do("show Day"));
			// 2000 is a leap year, so February keeps a 29th.
			Assert.Equal("Day  choice \"29\"\n", app.Do("type Year 2000", "type Day 29", "show Day"));
			// A 2018 birth year asks for a parent's e-mail and 1985 for the user's own; 1985,
			// chosen last, decides the adult request checked below.
			Assert.Equal("EmailTitle  \"Parent's email\"\n", app.Do("type Year 2018", "show EmailTitle"));
			Assert.Equal("EmailTitle  \"Your email\"\n", app.Do("type Year 1985", "show EmailTitle"));
			app.Do("type Email bob@example.com", "tap Terms", "tap CreateAccount", "wait 2");
			Assert.Contains("POST /account/register/adult", requests.ToString());
		}
	}

	[Fact]
	public void KidsAccountWaitsForTheParent()
	{
		using (var server = new Services(0))
		using (var app = new App(server.url))
		{
			app.Do(Registration("kid1", "secret2", "2018"));
			Assert.Equal("EmailTitle  \"Parent's email\"\n", app.Do("show EmailTitle"));
			app.Do("type Email parent@example.com", "tap Terms", "tap CreateAccount", "wait 2");
			// Logging in to the kid's account opens the pending window with its removal warning.
			string pending = app.Do("tap LogInNow", "wait 2", "show PendingAccountUI");
			Assert.Contains("It will be removed in 7 days if it is not approved.", pending);
			app.Do("tap PendingOK", "wait 1");
			Assert.Equal("UIManager\n", app.Do("show UIManager"));
		}
	}

	[Fact]
	public void NameInUseAndBadEmailAreRefused()
	{
		using (var server = new Services(0))
		using (var app = new App(server.url))
		{
			Registered(server, "ann", "secret1", "ann@example.com");
			app.Do(Registration("ann", "other12", "1990"));
			// Create is tapped without Terms, dismissed and tapped again; the error still asks for
			// the terms, and its text comes from the localization term rather than being written
			// out.
			string noTerms = app.Do("type Email ann@example.com", "tap CreateAccount", "wait 1", "tap ErrorOK", "tap CreateAccount", "wait 1", "show ErrorWindow");
			Assert.Contains("ErrorMessage  \"" + I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_ERROR_ACCEPTTERMS") + "\"", noTerms);
			string badEmail = app.Do("tap ErrorOK", "type Email ann.example.com", "tap Terms", "tap CreateAccount", "wait 1", "show ErrorWindow");
			Assert.Contains("ErrorMessage  \"Please enter a valid email address.\"", badEmail);
			// With a valid address the request reaches the server, which refuses the name
			// Registered took.
			string inUse = app.Do("tap ErrorOK", "type Email bob@example.com", "tap CreateAccount", "wait 2", "show ErrorWindow");
			Assert.Contains("ErrorMessage  \"The username ann is already taken.\"", inUse);
		}
	}

	[Fact]
	public void WrongPasswordAndUnknownNameAreAnswered()
	{
		using (var server = new Services(0))
		using (var app = new App(server.url))
		{
			Registered(server, "ann", "secret1", "ann@example.com");
			string wrong = app.Do("wait 3", "tap LogIn", "wait 1", "type Username ann", "type Password wrong", "tap Submit", "wait 1", "show UIManager");
			Assert.Contains("ErrorMessage  \"Wrong username or password.\"", wrong);
			Assert.Contains("Submit", wrong);
			Assert.False(PlayerPrefs.HasKey("Username"));
			app.Do("tap ErrorOK", "tap ForgotPassword", "wait 1");
			Assert.Contains("UserNotFound", app.Do("type ResetUsername nobody", "tap SendUsername", "wait 1", "show ForgotPasswordUI"));
			Assert.Contains("ResetSent", app.Do("type ResetUsername ann", "tap SendUsername", "wait 1", "show ForgotPasswordUI"));
		}
	}

	[Fact]
	public void WithoutTheServerLogInSaysItCannotReachIt()
	{
		// No server address is passed, so ROBOTICS_SERVER_URL is cleared and log-in has no server
		// to reach.
		using (var app = new App())
		{
			string shown = app.Do("wait 3", "tap LogIn", "wait 1", "type Username ann", "type Password secret1", "tap Submit", "wait 1", "show UIManager");
			Assert.Contains("CantReachSMServersUI", shown);
			Assert.Contains("Submit", shown);
		}
	}
}
