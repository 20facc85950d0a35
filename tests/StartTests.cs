/*
 * Runs the app end to end twice: once through Program.Main on a command file, checking the splash
 * video, the account window and quit, and once through App.Do, checking that a tap on a hidden
 * object or an unknown command only prints an answer.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	// The start builds the scene, the splash video ends into the account window, quit ends it.
	[Fact]
	public void StartShowsTheAccountWindowAfterTheSplashAndQuits()
	{
		using (var app = new App())
		{
			string commands = Path.Combine(app.data, "start.txt");
			File.WriteAllLines(commands, new[] { "show Root/SplashPage", "wait 3", "show UIManager", "quit", "show" });
			Player.Reset();
			Assert.Equal(0, Program.Main(new[] { commands }));
			string printed = app.Printed();
			Assert.Contains("SplashPage\n  LogoVideo", printed);
			Assert.Contains("NorroZoAccountUI\n    AccountOptions\n      CreateAccount  \"Create an account\"", printed);
			// The bare show after quit prints nothing, so the output ends at the echoed quit.
			Assert.EndsWith("> quit\n", printed);
		}
	}

	[Fact]
	public void CommandsOnHiddenOrUnknownObjectsAnswerWithoutActing()
	{
		using (var app = new App())
		{
			Assert.Equal("not shown: Skip\n", app.Do("tap Skip"));
			Assert.Equal("unknown command: jump\n", app.Do("jump"));
		}
	}
}
