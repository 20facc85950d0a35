// The start: does the engine player's part. It builds the objects of the app's main scene, sets the
// first page going, runs the frame loop, and reads typed commands that stand in for the user's touches.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		MainScene.Build();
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
