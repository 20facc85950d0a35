// The start: does the engine player's part. It builds the objects of the app's main scene (or of the
// scene the option names), sets the first page going, runs the frame loop, and reads typed commands
// that stand in for the user's touches.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		// "--scene VSL" opens the block editor's scene instead of the main one.
		string scene = args.Length > 1 && args[0] == "--scene" ? args[1] : null;
		if (scene != null)
			args = args[2..];
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		if (scene == "VSL")
			VslScene.Build();
		else if (scene == null)
			MainScene.Build();
		else
		{
			Console.WriteLine("unknown scene: " + scene);
			return 1;
		}
		var commands = new Commands();
		string line;
		while (!commands.quit && (line = input.ReadLine()) != null)
		{
			if (input != Console.In)
				Console.WriteLine("> " + line);
			commands.Run(line);
		}
		return 0;
	}
}
