// The block editor (VSL), a scene of its own: a chain built, run, stopped and saved, then after a
// restart loaded, renamed, run and deleted, as a user would; then the branches a run rests on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class VslTests
{
	// Drags a new block of the kind from the palette onto a drop point of the chain ("" for the work
	// area) and types its fields into the properties panel.
	static string[] Block(string kind, string onto, params string[] fields)
	{
		var lines = new List<string> { "drag " + kind + " vslMng/" + onto };
		for (int i = 0; i < fields.Length; i++)
			lines.Add("type Field" + (i + 1) + "Data " + fields[i]);
		if (fields.Length > 0)
			lines.Add("tap SaveFields");
		return lines.ToArray();
	}

	// What the robot was sent, less the link's own queries.
	static string[] Sent()
	{
		return SimulatedRobot.Received.Where(r => !r.StartsWith("get ")).ToArray();
	}

	// Start; two poses, the second taking 1 s; a loop of 3 of a 0.5 s drive and a 1 s wait; an if (1 > 2)
	// whose else poses again; a debug line. The if and else are filled before the loop, whose inner chain
	// is built below the end and dragged in.
	static readonly string[] Chain = new[] { "wait 2" }
		.Concat(Block("StartPoint", "", "Start"))
		.Concat(Block("ActionObj", "StartPoint(Clone)0/NextPoint", "setPose", "100", "150", ""))
		.Concat(Block("ActionObj", "ActionObj(Clone)1/NextPoint", "setPoseTime", "1", "200", "60"))
		.Concat(Block("LoopObj", "ActionObj(Clone)2/NextPoint", "3"))
		.Concat(Block("IfElseObj", "LoopObj(Clone)3/NextPoint", "1", ">", "2"))
		.Concat(Block("ElseObj", "IfElseObj(Clone)4/NextPoint"))
		.Concat(Block("DebugObj", "ElseObj(Clone)5/NextPoint", "done"))
		.Concat(Block("ActionObj", "IfElseObj(Clone)4/Inside", "setRagdoll", "1", "", ""))
		.Concat(Block("ActionObj", "ElseObj(Clone)5/Inside", "setPose", "128", "128", ""))
		.Concat(Block("ActionObj", "DebugObj(Clone)6/NextPoint", "setMove", "1", "100", "0.5"))
		.Concat(Block("WaitObj", "ActionObj(Clone)9/NextPoint", "1"))
		.Concat(new[] { "drag vslMng/ActionObj(Clone)9 vslMng/LoopObj(Clone)3/Inside" }).ToArray();

	const string Pose = "set servo positions: servo 1 -> 100, servo 2 -> 150";
	const string PoseTime = "set servo positions: servo 1 -> 200, servo 2 -> 60";
	const string Drive = "set wheels: left forward 100, right forward 100";
	const string Halt = "set wheels: left stop, right stop";
	static readonly string[] Run = { Pose, PoseTime, Drive, Halt, Drive, Halt, Drive, Halt, "set servo positions: servo 1 -> 128, servo 2 -> 128" };

	[Fact]
	public void ChainRunsStopsSavesAndAfterARestartLoadsRenamesRunsDeletes()
	{
		using (var app = new App(vsl: true))
		{
			app.Do(Chain);
			// The first pose opened again and saved keeps its two values; its third field is disabled.
			app.Do("tap vslMng/ActionObj(Clone)1", "tap SaveFields");
			app.Do("tap StartButton", "wait 0.5");
			Assert.Equal(Run.Take(2), Sent());
			Assert.Contains("DebugText  \"done\n\"", app.Do("wait 4.5", "show DebugText"));
			Assert.Equal(Run, Sent());
			app.Do("tap StartButton", "wait 1.7", "tap StopButton", "wait 2");
			Assert.Equal(Run.Concat(Run.Take(4)), Sent());

			Assert.Contains("Title  \"SAVE\"", app.Do("tap SaveFile", "type FileName", "show FileDialog"));
			Assert.Contains("not shown: FileDialog", app.Do("type FileName square", "show FileDialog"));
			string commands = Path.Combine(app.data, "again.txt");
			File.WriteAllLines(commands, new[] { "wait 2", "tap LoadFile", "show FileList", "type FileList square", "tap StartButton", "wait 5",
				"tap RenameFile", "type FileList square", "type NewName circle", "tap DeleteFile", "show FileList", "type FileList circle", "tap ConfirmOK",
				"tap LoadFile", "show FileList", "quit" });
			Player.Reset();
			SimulatedRobot.Reset();
			Assert.Equal(0, Program.Main(new[] { "--scene", "VSL", commands }));
			string printed = app.Printed();
			Assert.Contains("FileList  list [square]", printed);
			Assert.Equal(Run, Sent());
			Assert.Contains("FileList  list [circle]", printed);
			Assert.Contains("FileList  list []", printed);
		}
	}

	// A long chain reaches down past the screen's buttons; a tap on the properties panel's button edits
	// the block being edited only.
	[Fact]
	public void EachBlockOfALongChainKeepsItsValuesAndTheChainReloadsWhole()
	{
		using (var app = new App(vsl: true))
		{
			var lines = new List<string> { "wait 2" };
			lines.AddRange(Block("StartPoint", "", "Start"));
			var run = new List<string>();
			for (int i = 1; i <= 14; i++)
			{
				lines.AddRange(Block("ActionObj", (i == 1 ? "StartPoint(Clone)0" : "ActionObj(Clone)" + (i - 1)) + "/NextPoint", "setPose", (30 + 10 * i).ToString(), (200 - 10 * i).ToString(), ""));
				run.Add("set servo positions: servo 1 -> " + (30 + 10 * i) + ", servo 2 -> " + (200 - 10 * i));
			}
			app.Do(lines.ToArray());
			app.Do("tap SaveFile", "type FileName long", "wait 1", "tap LoadFile", "type FileList long", "wait 1", "tap StartButton", "wait 2");
			Assert.Equal(run, Sent());
		}
	}

	[Fact]
	public void RenamingOntoAFileInUseIsReportedAndKeepsBothFiles()
	{
		using (var app = new App(vsl: true))
		{
			app.Do(new[] { "wait 2" }.Concat(Block("StartPoint", "", "Start")).ToArray());
			string printed = app.Do("tap SaveFile", "type FileName one", "tap SaveFile", "type FileName two",
				"tap RenameFile", "type FileList one", "type NewName two", "tap LoadFile", "show FileList");
			Assert.Contains("Exception: IOException", printed);
			Assert.Contains("FileList  list [one, two]", printed);
		}
	}

	[Fact]
	public void ALoopRunsItsCountThenGoesOn()
	{
		using (var app = new App(vsl: true))
		{
			app.Do(Block("StartPoint", "", "Start").Concat(Block("LoopObj", "StartPoint(Clone)0/NextPoint", "3"))
				.Concat(Block("DebugObj", "LoopObj(Clone)1/NextPoint", "end")).Concat(Block("DebugObj", "LoopObj(Clone)1/Inside", "tick")).ToArray());
			Assert.Contains("DebugText  \"tick\ntick\ntick\nend\n\"", app.Do("tap StartButton", "wait 0.5", "show DebugText"));
		}
	}

	// The else block runs its inner chain when the if before it fails; a sound block is sent, and is
	// saved and loaded back with its sound.
	[Fact]
	public void AnIfThatFailsTakesItsElse()
	{
		using (var app = new App(vsl: true))
		{
			app.Do(new[] { "wait 2" }.Concat(Block("StartPoint", "", "Start")).Concat(Block("IfElseObj", "StartPoint(Clone)0/NextPoint", "1", ">", "2"))
				.Concat(Block("ElseObj", "IfElseObj(Clone)1/NextPoint")).Concat(Block("DebugObj", "IfElseObj(Clone)1/Inside", "then"))
				.Concat(Block("ActionObj", "ElseObj(Clone)2/Inside", "setSound", "beep", "", "")).ToArray());
			Assert.DoesNotContain("then", app.Do("tap StartButton", "wait 0.5", "show DebugText"));
			Assert.Equal(new[] { "play sound 'beep'" }, Sent());
			Assert.Contains("FileList  list [sound]", app.Do("tap SaveFile", "type FileName sound", "wait 1", "tap LoadFile", "show FileList"));
			app.Do("type FileList sound", "wait 1", "tap StartButton", "wait 0.5");
			Assert.Equal(new[] { "play sound 'beep'", "play sound 'beep'" }, Sent());
		}
	}

	[Fact]
	public void AWaitHoldsTheChainForItsTime()
	{
		using (var app = new App(vsl: true))
		{
			app.Do(new[] { "wait 2" }.Concat(Block("StartPoint", "", "Start")).Concat(Block("WaitObj", "StartPoint(Clone)0/NextPoint", "2"))
				.Concat(Block("ActionObj", "WaitObj(Clone)1/NextPoint", "setPose", "100", "150", "")).ToArray());
			app.Do("tap StartButton", "wait 1.8");
			Assert.Empty(Sent());
			app.Do("wait 0.5");
			Assert.Equal(new[] { Pose }, Sent());
		}
	}
}
