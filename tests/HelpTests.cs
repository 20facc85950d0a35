// The help page and the help overlays as a user meets them, then the rules they rest on: the
// links and FAQ with no robot, a damaged help file.
using System.IO;
using Xunit;

public class HelpTests
{
	static void Connect(App app)
	{
		App.CheckedOnline("TALL-15");
		app.Connect();
	}

	[Fact]
	public void ASectionsHelpShowsTheFirstTimeOnlyAlsoAfterARestart()
	{
		using (var app = new App())
		{
			Connect(app);
			Assert.Contains("LoadHelp(Clone)", app.Do("tap LoadTab", "wait 1", "show HelpersController"));
			app.Do("tap ButtonClose", "wait 1");
			// Closed, it leaves the next section's help free to show.
			Assert.Contains("SlidHelp(Clone)", app.Do("tap DrawerToggle", "tap AnimateTab", "wait 2", "tap CurrentMode", "wait 1", "tap SlidersMode", "wait 1", "show HelpersController"));
			app.Restart();
			Connect(app);
			Assert.DoesNotContain("(Clone)", app.Do("tap LoadTab", "wait 1", "show HelpersController"));
		}
	}

	[Fact]
	public void WithNoRobotTheFaqAnswersAndTheMotionCaptureLinkMakesTheDemoRobot()
	{
		using (var app = new App())
		{
			app.Do("wait 3", "tap Skip", "wait 1", "tap DrawerToggle", "tap HelpButton", "wait 1");
			Assert.Contains("[help] FAQs", app.Do("tap FAQButton"));
			Assert.Contains("[help] FAQ 147", app.Do("tap TermsButton"));
			string mocap = app.Do("tap mocaLink", "wait 1", "show Root/MocapPage");
			Assert.Equal("Demo G15", MainScene.pages.currentPelrolix.name);
			Assert.Contains("ShortMocap", mocap);
			// Its help hides the timeline and the trim sliders until it is closed.
			Assert.DoesNotContain("MocapPanel", mocap);
			Assert.Contains("MocaHelp(Clone)", app.Do("show HelpersController"));
			Assert.Contains("ExtremePanel", app.Do("tap ButtonClose", "wait 1", "show Root/MocapPage"));
		}
	}

	[Fact]
	public void ADamagedHelpFileIsIgnored()
	{
		using (var app = new App())
		{
			string file = Path.Combine(app.data, "helper.hlp");
			File.WriteAllText(file, "{\"LoadSaw\":tr");
			app.Restart();
			Assert.Contains("BehaviorBuilderHelp(Clone)", app.Do("wait 3", "tap Skip", "wait 1", "tap BehaviorTab", "wait 1", "tap PracticeShort", "wait 2", "show HelpersController"));
			app.Do("tap ButtonClose", "wait 1");
			Assert.Contains("\"BbldSaw\":true", File.ReadAllText(file));
		}
	}
}
