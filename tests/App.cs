// Starts the app as the start program does, in a data folder of its own, and types commands at it.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class App : IDisposable
{
	public readonly string data = Path.Combine(Path.GetTempPath(), "robotics-test-" + Guid.NewGuid().ToString("N"));
	readonly Commands commands = new Commands();
	readonly StringWriter screen = new StringWriter();
	readonly TextWriter console = Console.Out;

	public App(string server = null)
	{
		Environment.SetEnvironmentVariable("ROBOTICS_DATA", data);
		Environment.SetEnvironmentVariable("ROBOTICS_SERVER_URL", server);
		Console.SetOut(screen);
		commands.output = screen;
		Player.Reset();
		MainScene.Build();
	}

	// Runs the commands and returns what the program printed meanwhile.
	public string Do(params string[] lines)
	{
		screen.GetStringBuilder().Clear();
		foreach (var line in lines)
			commands.Run(line);
		return screen.ToString();
	}

	public bool Quit { get { return commands.quit; } }

	public void Dispose()
	{
		Player.Reset();
		Console.SetOut(console);
		Environment.SetEnvironmentVariable("ROBOTICS_SERVER_URL", null);
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
