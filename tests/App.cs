// Starts the app as the start program does, in a data folder of its own, and types commands at it.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class App : IDisposable
{
	public readonly string data = Path.Combine(Path.GetTempPath(), "robotics-test-" + Guid.NewGuid().ToString("N"));
	readonly Commands commands = new Commands();
	readonly StringWriter screen = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly bool vsl;

	// A returning user has completed the tutorial; firstRun starts on a phone that never ran the app;
	// vsl starts the block editor's scene instead of the main one.
	public App(string server = null, bool firstRun = false, bool vsl = false)
	{
		Environment.SetEnvironmentVariable("ROBOTICS_DATA", data);
		Console.SetOut(screen);
		commands.output = screen;
		if (!firstRun)
			PlayerPrefs.SetInt("TUTORIAL_COMPLETE", 1);
		this.vsl = vsl;
		Restart(server);
	}

	// Starts the app (again) in the same data folder, as a new process, reaching the server given.
	public void Restart(string server)
	{
		Environment.SetEnvironmentVariable("ROBOTICS_SERVER_URL", server);
		Restart();
	}

	// Starts the app (again) on the same data folder, as a new process does.
	public void Restart()
	{
		Player.Reset();
		SimulatedRobot.Reset();
		// The app keeps its save folder, the tutorial's and the rescan's state and the language in statics from its first start.
		FileHelper.savePath = null;
		TutorialManager.ACTIVE = false;
		ScanManager.ignoreDisconnect = false;
		I2.Loc.LocalizationManager.CurrentLanguage = "English";
		if (vsl)
		{
			// New blocks are numbered from the program's start.
			typeof(VSLObject).GetField("nameIncrement", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
			VslScene.Build();
		}
		else
			MainScene.Build();
	}

	// The firmware decision the app keeps from an earlier online connection of these robots.
	public static void CheckedOnline(params string[] serials)
	{
		PlayerPrefs.SetString("fAppVersion", CurrentBundleVersion.version);
		PlayerPrefs.SetInt("fAppMessage", 300);
		foreach (var serial in serials)
		{
			PlayerPrefs.SetString(serial + "fRobotType", "G15 Tall");
			PlayerPrefs.SetString(serial + "fFirmwareVersion", "V2.7");
			PlayerPrefs.SetString(serial + "fLanguage", "en_us");
			PlayerPrefs.SetInt(serial + "fFirmwareMessage", 300);
		}
	}

	// Skips the account window, scans and connects the n-th robot found (the robot stand-in's order:
	// 2 is TALL-15, 3 SHORT-15, 7 NOARM-15).
	public string Connect(int robot = 2)
	{
		return Do("wait 3", "tap Skip", "wait 1", "tap ScanButton", "wait 3", "tap MeccaSelector(Clone)#" + robot, "wait 2");
	}

	// Runs the commands and returns what the program printed meanwhile.
	public string Do(params string[] lines)
	{
		Printed();
		foreach (var line in lines)
			commands.Run(line);
		return Printed();
	}

	// What the program printed since the last call.
	public string Printed()
	{
		string text = screen.ToString();
		screen.GetStringBuilder().Clear();
		return text;
	}

	public bool Quit { get { return commands.quit; } }

	public void Dispose()
	{
		Player.Reset();
		Console.SetOut(console);
		Environment.SetEnvironmentVariable("ROBOTICS_SERVER_URL", null);
		Environment.SetEnvironmentVariable("ROBOTICS_LOCALE", null);
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
