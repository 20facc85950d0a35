// Motion capture as a user records and plays poses on the robot, then the countdown's way out.
using System.Linq;
using Xunit;

public class MocapTests
{
	// Connects TALL-15 and opens motion capture from the help page, past its help.
	static App Mocap()
	{
		var app = new App();
		App.CheckedOnline("TALL-15");
		app.Connect();
		app.Do("tap DrawerToggle", "tap HelpButton", "wait 1", "tap mocaLink", "wait 1", "tap ButtonClose", "wait 1");
		return app;
	}

	static string Poses(string printed)
	{
		return string.Join("\n", printed.Split('\n').Where(l => l.StartsWith("[robot] set servo positions")));
	}

	[Fact]
	public void PosesRecordedAfterTheCountdownPlayBackInOrder()
	{
		using (var app = Mocap())
		{
			Assert.Contains("Countdown  \"", app.Do("tap RecordStopButtonButton", "wait 1", "show RecordStopButton"));
			string recorded = Poses(app.Do("wait 4.5", "drag LeftHand Head 0.5", "wait 0.5", "tap RecordStopButtonButton", "wait 1"));
			Assert.Contains("servo 6", recorded);
			Assert.Contains(recorded, Poses(app.Do("tap PlayMocapButton", "wait 3")));
		}
	}

	[Fact]
	public void ACountdownCancelledByASecondTapRecordsNothing()
	{
		using (var app = Mocap())
		{
			Assert.Equal("", Poses(app.Do("tap RecordStopButtonButton", "wait 2", "tap RecordStopButtonButton", "wait 4", "drag LeftHand Head 0.5", "wait 1")));
			Assert.DoesNotContain("Countdown", app.Do("show RecordStopButton"));
			Assert.Equal("", Poses(app.Do("tap PlayMocapButton", "wait 2")));
		}
	}
}
