// The first-run tutorial from the start on a new data folder, then the ways out of it it rests on:
// skipping, going on without a robot.
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static string Subtitle(App app)
	{
		string shown = app.Do("show TutorialSubtitles");
		int at = shown.IndexOf("Subtitle  \"");
		return at < 0 ? "" : shown.Substring(at + 11, shown.IndexOf('"', at + 11) - at - 11);
	}

	// Skips the account window and says OK to the welcome pop-up: the tutorial starts.
	static void Start(App app)
	{
		Assert.Contains("Welcome! Connect your robot", app.Do("wait 3", "tap Skip", "wait 1", "show AppVersion"));
		app.Do("tap ButtonOne", "wait 1");
	}

	// Starts the app again on the same data folder: no welcome pop-up, no tutorial.
	static string Restarted(App app)
	{
		app.Restart();
		string shown = app.Do("wait 3", "tap Skip", "wait 3", "show");
		Assert.DoesNotContain("Welcome!", shown);
		Assert.DoesNotContain("Tutorial-SkipButton", shown);
		Assert.Equal("", Subtitle(app));
		return shown;
	}

	[Fact]
	public void FirstRunTutorialWalksThroughConnectingAnimatingAndSavingThenNotAgain()
	{
		using (var app = new App(firstRun: true))
		{
			App.CheckedOnline("TALL-15");
			Start(app);
			Assert.StartsWith("Hi! Let's meet your robot.", Subtitle(app));
			app.Do("wait 11");
			Assert.Equal("The robots near you are listed here. Tap yours to connect.", Subtitle(app));
			Assert.Contains("[robot] play preset 0 'Wake up'", app.Do("tap MeccaSelector(Clone)#2", "wait 2"));
			Assert.Equal("This app controls your robot.", Subtitle(app));
			Assert.Contains("HelpButton  disabled", app.Do("wait 9", "show BottomMenu"));
			Assert.Equal("Tap Animate to make your first animation.", Subtitle(app));
			app.Do("tap AnimateTab", "wait 4");
			Assert.Equal("Tap the mode button, then Pose.", Subtitle(app));
			app.Do("tap CurrentMode", "wait 1", "tap Mode1", "wait 4");
			Assert.Equal("Drag the left hand to lift its arm.", Subtitle(app));
			// The hand the tutorial points at is the handle it lifts above the block.
			app.Do("drag DraggableButton(Clone)#4 Graph", "wait 5.5", "slide TimelineSlider 0", "wait 1.5", "tap PlayAnim", "wait 7");
			Assert.Equal("Hello robot, can you hear me?", Subtitle(app));
			app.Do("hold RecordAudio 2", "wait 1.5", "tap RotateRight", "wait 1");
			Assert.Equal("Now drag the right hand.", Subtitle(app));
			app.Do("drag DraggableButton(Clone)#4 Graph", "wait 3", "slide TimelineSlider 0", "tap PlayAnim", "wait 6");
			Assert.Equal("Tap File.", Subtitle(app));
			app.Do("tap AnimFileButton", "tap SaveAnim", "wait 3", "type AnimName Wave", "tap SaveAnimFile", "wait 1");
			Assert.Equal("Saved! You will find it on the Load page.", Subtitle(app));
			string done = app.Do("wait 8", "show");
			Assert.True(File.Exists(Path.Combine(app.data, "Saved", "Wave.anim")));
			Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_COMPLETE"));
			Assert.DoesNotContain("Tutorial-SkipButton", done);
			Assert.Contains("HelpButton\n", done);
			Assert.Contains("BehaviorTab\n", done);
			Assert.Contains("HelpButton\n", Restarted(app));
		}
	}

	[Fact]
	public void SkippedTutorialIsStoredUnlocksTheMenuAndIsNotShownAfterARestart()
	{
		using (var app = new App(firstRun: true))
		{
			Start(app);
			Assert.Contains("HelpButton  disabled", app.Do("show BottomMenu"));
			app.Do("tap Tutorial-SkipButton", "wait 1");
			Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_COMPLETE"));
			Assert.Equal("", Subtitle(app));
			string menu = app.Do("tap DrawerToggle", "show");
			Assert.DoesNotContain("Tutorial-SkipButton", menu);
			Assert.Contains("HelpButton\n", menu);
			Restarted(app);
		}
	}

	// With no firmware decision cached and no network, the first connection is refused; the tutorial
	// scans again, and its offline button goes on without a robot.
	[Fact]
	public void WithoutAFirmwareDecisionTheTutorialGoesOnOffline()
	{
		using (var app = new App(firstRun: true))
		{
			Start(app);
			Assert.Contains("Connect your robot to check its firmware.", app.Do("wait 11", "tap MeccaSelector(Clone)#2", "wait 3", "show AppVersion"));
			Assert.Contains("OfflineButton", app.Do("tap ButtonOne", "wait 2", "show ScanningPage"));
			Assert.Null(SimulatedRobot.ConnectedRobot);
			app.Do("tap OfflineButton", "wait 1");
			Assert.Equal("The app is in offline mode.", Subtitle(app));
			app.Do("wait 2.5", "tap AnimateTab", "wait 1.5");
			Assert.Equal("Pick the robot you want to try.", Subtitle(app));
			Assert.Contains("OfflineDialog", app.Do("show ScanningPage"));
		}
	}
}
