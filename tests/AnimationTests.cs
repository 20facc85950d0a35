// Recording and playing an animation with a voice clip and its files, as a user would, then
// the rules they rest on: a name in use asks first, an empty name cannot be saved, another robot
// type's animation is refused.
using System;
using System.IO;
using System.Linq;
using Xunit;

public class AnimationTests
{
	// Connects the n-th robot found (2: TALL-15, 3: SHORT-15).
	static void Connect(App app, int robot)
	{
		App.CheckedOnline("TALL-15", "SHORT-15");
		app.Connect(robot);
	}

	// TALL-15's animation page in the sliders mode.
	static void Sliders(App app)
	{
		Connect(app, 2);
		app.Do("tap AnimateTab", "wait 2", "tap CurrentMode", "wait 1", "tap SlidersMode", "wait 2");
	}

	static void Save(App app, string name)
	{
		app.Do("tap AnimFileButton", "tap SaveAnim", "type AnimName " + name, "tap SaveAnimFile", "wait 1");
	}

	// 1.5 s of voice at 44100 Hz, every sample sounding.
	const int Sounding = 66150;

	// Servo 6 at 45 degrees at frame 0, at -30 at frame 20, then the voice recorded from frame 0 by
	// holding the voice button 2 s.
	static void Record(App app)
	{
		Sliders(app);
		app.Do("slide ServoAngle#1 45", "slide TimelineSlider 20", "slide ServoAngle#1 -30", "slide TimelineSlider 0", "wait 1");
		string wav = Path.Combine(app.data, "hello.wav");
		using (var w = new BinaryWriter(File.Create(wav)))
		{
			w.Write("RIFF"u8);
			w.Write(36 + 2 * Sounding);
			w.Write("WAVEfmt "u8);
			foreach (int field in new[] { 16, 1 | 1 << 16, 44100, 88200, 2 | 16 << 16 })
				w.Write(field);
			w.Write("data"u8);
			w.Write(2 * Sounding);
			for (int i = 0; i < Sounding; i++)
				w.Write((short)(16000 + 8000 * Math.Sin(i * 0.06)));
		}
		app.Do("mic " + wav, "hold RecordAudio 2", "wait 1");
	}

	// Servo 6 at 45 degrees at frame 5, saved as Wave on TALL-15; the file.
	static string SavedWave(App app)
	{
		Sliders(app);
		app.Do("slide TimelineSlider 5", "slide ServoAngle#1 45");
		Save(app, "Wave");
		return Path.Combine(app.data, "Saved", "Wave.anim");
	}

	// The last frame of a saved animation.
	static int LastFrame(string file)
	{
		return FileHelper.instance.ReadAnimation(file).keyframes.ToList().FindLastIndex(k => k != null);
	}

	// The servo angles on the timeline, frame by frame.
	static string[] Frames()
	{
		return MainScene.timeline.GetAnimationData().keyframes.SelectMany((k, f) => k == null ? new string[0] :
			k.frameEvents.SelectMany((m, i) => m.Select((e, s) => (e as ServoFrameEvent)?.angle is float a ? f + ":" + i + "/" + s + "=" + a : null))).Where(x => x != null).ToArray();
	}

	[Fact]
	public void RecordedFramesPlayInOrderAndTimeWithTheWholeVoiceClip()
	{
		using (var app = new App())
		{
			Record(app);
			string first = app.Do("tap PlayAnim", "wait 1");
			Assert.Contains("[audio] play AnimAudio", first);
			Assert.Contains("[robot] set servo positions: servo 6 -> 76", first);
			Assert.DoesNotContain("servo 6 -> 163", first);
			Assert.Contains("[robot] set servo positions: servo 6 -> 163", app.Do("wait 2"));
			var clip = new float[MainScene.timeline.goAudioSource.clip.samples];
			MainScene.timeline.goAudioSource.clip.GetData(clip, 0);
			Assert.Equal(Sounding, clip.Count(x => x != 0f));
			Assert.All(clip.Take(Sounding), x => Assert.NotEqual(0f, x));
		}
	}

	[Fact]
	public void SavedAnimationLoadsBackAfterARestartAndDeleteRemovesItsFiles()
	{
		using (var app = new App())
		{
			Record(app);
			string[] frames = Frames();
			Save(app, "Wave");
			string saved = Path.Combine(app.data, "Saved", "Wave");
			Assert.True(File.Exists(saved + ".anim") && File.Exists(saved + ".sound"));
			app.Do("tap AnimFileButton", "tap NewAnim", "wait 1");
			Assert.Equal(0, MainScene.timeline.AnimationLength);

			app.Restart();
			Connect(app, 2);
			app.Do("tap LoadTab", "wait 1", "tap FileButton(Clone)#1");
			Assert.Contains("AnimTitle  \"Wave\"", app.Do("show AnimDialog"));
			app.Do("tap EditAnim", "wait 1");
			Assert.True(MainScene.pages.animBuilder.Active);
			Assert.Equal(frames, Frames());
			string played = app.Do("tap PlayAnim", "wait 3");
			Assert.Contains("[audio] play AnimAudio", played);
			Assert.True(played.IndexOf("servo 6 -> 76") < played.IndexOf("servo 6 -> 163"));

			app.Do("tap LoadTab", "wait 1", "tap FileButton(Clone)#1", "tap DeleteAnim", "tap AlertOK", "wait 2");
			Assert.False(File.Exists(saved + ".anim") || File.Exists(saved + ".sound"));
			Assert.DoesNotContain("Wave", app.Do("show Files"));
		}
	}

	// A light set in the 3D mode on a later frame keeps no angle of its own: after scrubbing past it,
	// the angle changed on a frame before it is the one the robot gets there.
	[Fact]
	public void ALightOnALaterFrameFollowsTheAngleOfTheFramesBeforeIt()
	{
		using (var app = new App())
		{
			Sliders(app);
			app.Do("slide TimelineSlider 5", "slide ServoAngle#1 45", "tap CurrentMode", "wait 1", "tap Mode1", "wait 1", "tap CurrentMode", "wait 1",
				"tap LightsMode", "wait 1", "slide TimelineSlider 10", "tap ServoLight6", "tap PickerOK", "wait 1", "slide TimelineSlider 12", "wait 1",
				"tap CurrentMode", "wait 1", "tap SlidersMode", "wait 2", "slide TimelineSlider 5", "slide ServoAngle#1 -30",
				"slide TimelineSlider 15", "slide ServoAngle#1 0", "wait 1");
			Assert.Contains("[robot] set servo positions: servo 6 -> 163", app.Do("slide TimelineSlider 12", "wait 1"));
		}
	}

	[Fact]
	public void LeavingUnsavedChangesAsksFirstCancelStaysAndOKGoes()
	{
		using (var app = new App())
		{
			Sliders(app);
			app.Do("slide TimelineSlider 5", "slide ServoAngle#1 45");
			Assert.Contains("Your animation has changes you have not saved", app.Do("tap DrawerToggle", "wait 1", "tap LoadTab", "wait 1", "show AlertDialog(Clone)"));
			app.Do("tap AlertCancel", "wait 1");
			Assert.True(MainScene.pages.animBuilder.Active);
			Assert.True(MainScene.pages.AnimationModified);
			app.Do("tap DrawerToggle", "wait 1", "tap LoadTab", "wait 1", "tap AlertOK", "wait 1");
			Assert.True(MainScene.pages.loadPage.Active);
		}
	}

	[Fact]
	public void ANameInUseAsksBeforeOverwritingAndAnEmptyNameCannotBeSaved()
	{
		using (var app = new App())
		{
			string file = SavedWave(app);
			Assert.Equal(5, LastFrame(file));

			app.Do("tap CloseAnimMenu", "slide TimelineSlider 10", "slide ServoAngle#1 -30", "tap AnimFileButton", "tap SaveAnim");
			Assert.Contains("SaveAnimFile  disabled", app.Do("type AnimName ", "tap SaveAnimFile", "show AnimNameDialog"));
			Assert.Single(Directory.GetFiles(Path.Combine(app.data, "Saved")));
			Assert.Contains("A file with this name already exists. Replace it?", app.Do("type AnimName Wave", "tap SaveAnimFile", "show AlertDialog(Clone)"));
			app.Do("tap AlertCancel", "wait 1");
			Assert.Equal(5, LastFrame(file));
			app.Do("tap SaveAnimFile", "tap AlertOK", "wait 1");
			Assert.Equal(10, LastFrame(file));
		}
	}

	[Fact]
	public void AnotherRobotTypesAnimationIsRefused()
	{
		using (var app = new App())
		{
			SavedWave(app);
			app.Restart();
			Connect(app, 3);
			app.Do("tap LoadTab", "wait 1", "tap FileButton(Clone)#1", "tap EditAnim", "wait 1");
			Assert.Contains("This file was made for a different robot.", app.Do("show AlertDialog(Clone)"));
			Assert.True(string.IsNullOrEmpty(MainScene.timeline.FileName));
			Assert.False(MainScene.pages.animBuilder.Active);
		}
	}
}
