// Voice commands from the start: a word recorded in a voice trigger's editor is saved as a .vc
// file and loaded back after a restart, and in a played behaviour it fires its trigger, a sound
// recorded for a sound node plays and the output after it reaches the robot; another word leaves the
// trigger waiting. The words are two synthesized sounds: a low vowel and a high whistle.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class VoiceTests
{
	const string Area = "Root/BehaviorPage/Workspace/BuildWindow/BuildArea/";

	// A returning user connects a robot and opens the behaviour builder.
	static void OpenBuilder(App app)
	{
		App.CheckedOnline("TALL-15");
		app.Connect();
		app.Do("tap BehaviorTab", "wait 1", "tap ButtonClose", "wait 1");
	}

	// 0.6 seconds of the wave at 16 kHz, then silence, as a 16-bit WAV file.
	static string Wav(App app, string name, Func<double, double> wave)
	{
		const int rate = 16000, count = rate * 6 / 10;
		string path = Path.Combine(app.data, name + ".wav");
		using (var w = new BinaryWriter(File.Create(path)))
		{
			w.Write(Encoding.ASCII.GetBytes("RIFF"));
			w.Write(36 + count * 2);
			w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16);
			w.Write((short)1);
			w.Write((short)1);
			w.Write(rate);
			w.Write(rate * 2);
			w.Write((short)2);
			w.Write((short)16);
			w.Write(Encoding.ASCII.GetBytes("data"));
			w.Write(count * 2);
			for (int i = 0; i < count; i++)
				w.Write((short)(wave((double)i / rate) * 8000));
		}
		return path;
	}

	static string Vowel(App app)
	{
		return Wav(app, "vowel", t => Math.Sin(2 * Math.PI * 220 * t) + Math.Sin(2 * Math.PI * 440 * t) / 2 + Math.Sin(2 * Math.PI * 660 * t) / 3);
	}

	static string Whistle(App app)
	{
		return Wav(app, "whistle", t => Math.Sin(2 * Math.PI * 3000 * t) + Math.Sin(2 * Math.PI * 4100 * t) / 2);
	}

	static bool Moved(int from)
	{
		return SimulatedRobot.Received.Skip(from).Any(r => r.Contains("set servo positions: servo 1 -> 76"));
	}

	[Fact]
	public void ARecordedWordIsSavedLoadedAfterARestartAndFiresItsTriggerThenTheSoundAndTheServo()
	{
		using (var app = new App())
		{
			OpenBuilder(app);
			string vowel = Vowel(app);
			string file = Path.Combine(FileHelper.savePath, "ahh.vc");
			app.Do("drag VoiceTriggerIcon BuildArea", "wait 1", "mic " + vowel, "hold RecordVoice 1", "wait 0.5",
				"tap VoiceFile", "tap SaveVoice", "wait 0.5", "tap SaveCommand", "wait 0.5");
			Assert.False(File.Exists(file));
			app.Do("type CommandName ahh", "tap SaveCommand", "wait 0.5", "tap VoiceDone");
			Assert.True(File.Exists(file));

			app.Restart();
			OpenBuilder(app);
			app.Do("drag VoiceTriggerIcon BuildArea", "wait 1", "tap VoiceFile", "tap LoadVoice", "wait 1",
				"tap FileButton(Clone)", "wait 0.5", "tap LoadCommandFile", "wait 1", "tap VoiceDone", "wait 1");
			Assert.Equal("ahh", Commands.Find(Area + "VoiceTrigger(Clone)").GetComponent<TriggerVoice>().details.Label);
			// A sound recorded for a sound node (the load page's Record tab), then the servo output.
			app.Do("tap ModeSwitch", "drag FileAudioIcon BuildArea", "wait 1", "tap RecordAudioTab", "wait 1",
				"mic " + Whistle(app), "hold RecordSound 1", "wait 0.5", "tap SoundFile", "wait 0.5", "type SoundName whistle",
				"tap SaveSound", "wait 0.5", "tap CloseRecorder", "wait 0.5", "tap FileButton(Clone)", "wait 1",
				"drag OutputServoIcon BuildArea", "slide AngleSlider 45", "tap ServoDone", "wait 1",
				"drag " + Area + "VoiceTrigger(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) FileAnim(Clone)",
				"drag " + Area + "FileAnim(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) OutputServo(Clone)", "wait 1");
			int start = SimulatedRobot.Received.Count;
			app.Do("tap PlayBehaviorButton", "wait 1");
			string heard = app.Do("mic " + vowel, "wait 4");
			Assert.Contains("[voice] heard ahh", heard);
			Assert.True(heard.IndexOf("[voice] heard ahh") < heard.IndexOf("[audio] play AnimAudio"), heard);
			Assert.True(Moved(start), string.Join("\n", SimulatedRobot.Received));
		}
	}

	[Fact]
	public void AnotherWordLeavesTheTriggerWaitingAndTheRecordedWordFiresIt()
	{
		using (var app = new App())
		{
			OpenBuilder(app);
			app.Do("drag VoiceTriggerIcon BuildArea", "wait 1", "mic " + Vowel(app), "hold RecordVoice 1", "wait 0.5", "tap VoiceDone",
				"tap ModeSwitch", "drag OutputServoIcon BuildArea", "slide AngleSlider 45", "tap ServoDone", "wait 1",
				"drag " + Area + "VoiceTrigger(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) OutputServo(Clone)", "wait 1");
			int start = SimulatedRobot.Received.Count;
			app.Do("tap PlayBehaviorButton", "wait 1");
			Assert.DoesNotContain("[voice] heard", app.Do("mic " + Whistle(app), "wait 2"));
			Assert.False(Moved(start));
			Assert.Contains("[voice] heard VCommand", app.Do("mic " + Vowel(app), "wait 2"));
			Assert.True(Moved(start), string.Join("\n", SimulatedRobot.Received));

			// Saved, the behaviour loads back twice with the word and its trigger still fires.
			app.Do("tap FileMenuButton", "tap SaveBehavior", "type FileName word", "tap SaveFile", "wait 1");
			for (int load = 0; load < 2; load++)
				app.Do("tap FileMenuButton", "tap LoadBehavior", "wait 1", "tap FileButton(Clone)", "tap EditBehavior", "wait 1");
			Assert.Contains("[voice] heard VCommand", app.Do("tap PlayBehaviorButton", "wait 1", "mic " + Vowel(app), "wait 2"));
		}
	}
}
