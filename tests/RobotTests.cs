// The robot link from the start: scan, connect and disconnect, the motions and presets stored on
// the robot and the debug console, driven as a user would, then the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class RobotTests
{
	/// <summary>
	/// Turns a hex string into one keypad tap per character with spaces dropped: "1C 01" gives tap
	/// Key1, tap KeyC, tap Key0, tap Key1.
	/// </summary>
	static string[] Keys(string hex)
	{
		return hex.Replace(" ", "").Select(c => "tap Key" + c).ToArray();
	}

	[Fact]
	public void ScanConnectShowsTheRobotThenDisconnect()
	{
		using (var app = new App())
		{
			// Without this call a first connection asks to go online instead, as the offline test
			// at the end shows.
			App.CheckedOnline("TALL-15");
			string list = app.Do("wait 3", "tap Skip", "wait 1", "tap ScanButton", "wait 3", "show MeccaList");
			// Seven robots are in range; each list entry has one label line starting with
			// "Pelrolix ".
			Assert.Equal(7, list.Split('\n').Count(l => l.Contains("Label  \"Pelrolix ")));
			// Entry 2 of the list is TALL-15, as the status group then shows.
			string status = app.Do("tap MeccaSelector(Clone)#2", "wait 2", "show StatusGroup");
			Assert.Contains("MeccaName  \"Pelrolix TALL-15\"", status);
			Assert.Contains("Status  \"Connected\"", status);
			Assert.Contains("Battery  slider 100", status);
			Assert.Contains("Firmware  \"Firmware version 2.7\"", status);
			Assert.True(MainScene.pages.Connected);
			Assert.Equal(PelrolixConfig.MODEL.TALL, MainScene.pages.currentPelrolix.model);
			// While connected, the connect button disconnects, and the simulated robot logs its
			// link going down.
			Assert.Contains("[robot] Pelrolix TALL-15: link down", app.Do("tap ConnectButton", "wait 1"));
			Assert.Null(SimulatedRobot.ConnectedRobot);
			Assert.False(MainScene.pages.Connected);
			Assert.Contains("ScanButton", app.Do("show ScanningPage"));
		}
	}

	// Back from another page the scan page answers again, and a second robot's modules are checked
	// though the firmware was checked with the first.
	[Fact]
	public void AfterAPageChangeDisconnectAndTheNextRobotsModulesAreChecked()
	{
		using (var app = new App())
		{
			App.CheckedOnline("TALL-15");
			// Connects through list entry 2, TALL-15.
			app.Connect(2);
			// A control the scan page ignores would carry "disabled" in this dump.
			string back = app.Do("tap LoadTab", "wait 1", "tap DrawerToggle", "tap ScanTab", "wait 1", "show ScanningPage");
			Assert.DoesNotContain("disabled", back);
			Assert.Contains("[robot] Pelrolix TALL-15: link down", app.Do("tap ConnectButton", "wait 1"));
			// Entry 7 is the mismatch robot; its modules are checked although the firmware check
			// ran with TALL-15.
			app.Do("tap ScanButton", "wait 3", "tap MeccaSelector(Clone)#7", "wait 2");
			Assert.Equal(SimulatedRobot.MISMATCH_ROBOT, SimulatedRobot.ConnectedRobot);
			Assert.Contains("Rescan", app.Do("show ModuleError"));
		}
	}

	// The update server's decision for the robot shows its dialog; offline the kept decision does.
	[Fact]
	public void TheServersDecisionShowsItsDialogAndIsKeptForOffline()
	{
		// Services(0) serves the firmware decision, and the app is started on its address.
		using (var server = new Services(0))
		using (var app = new App(server.url))
		{
			app.Connect(2);
			Assert.Contains("Message  \"New firmware for your robot is available.\"", app.Do("show AppVersion"));
			// Restart(null) starts again without the server's address, so the second dialog can
			// only come from the decision kept by the first run.
			app.Restart(null);
			app.Connect(2);
			Assert.Contains("Message  \"New firmware for your robot is available.\"", app.Do("show AppVersion"));
		}
	}

	[Fact]
	public void StoredMotionsAndPresetsListPlayRecordRenameDelete()
	{
		using (var app = new App())
		{
			App.CheckedOnline("TALL-15");
			app.Connect(2);
			string presets = app.Do("tap LoadTab", "wait 1", "tap PresetTab", "wait 1", "show Files");
			Assert.Contains("Label  \"4\"", presets);
			Assert.Contains("[robot] play preset 2 'Celebrate'", app.Do("tap FileButton(Clone)#2", "wait 1"));
			string files = app.Do("tap LimTab", "wait 1", "show Files");
			Assert.Contains("Label  \"Wave\"", files);
			Assert.Contains("Label  \"Dance\"", files);
			Assert.Contains("Label  \"Bow\"", files);
			// Entry 2 is Dance; the play log carries the motion's slot, name and length.
			Assert.Contains("[robot] play LIM 2 'Dance' (6 s)", app.Do("tap FileButton(Clone)#2", "tap PlayLim", "wait 1"));
			// Entry 4 is the free slot after the three stored motions; the robot command moves
			// servo 2 as if by hand, the 6 s wait outlasts the 5 s recording, and the tab switch
			// reloads the list, which again ends in a "+" slot.
			string recorded = app.Do("tap FileButton(Clone)#4", "robot servo 2 60", "wait 6", "tap SavedTab", "tap LimTab", "wait 1", "show Files");
			Assert.Contains("[robot] recorded LIM 4 'LIM 4' (5 s)", recorded);
			Assert.Contains("Label  \"+\"", recorded);
			string renamed = app.Do("tap FileButton(Clone)#4", "type LimName Hi", "tap RenameLim", "wait 1", "show Files");
			Assert.Contains("[robot] rename LIM 4 'LIM 4' to 'Hi'", renamed);
			Assert.Contains("Label  \"Hi\"", renamed);
			// Each delete waits for the alert's OK before anything is sent.
			string deleted = app.Do("tap FileButton(Clone)#1", "tap DeleteLim", "tap AlertOK", "tap FileButton(Clone)#4", "tap DeleteLim", "tap AlertOK", "wait 2");
			Assert.Contains("[robot] delete LIM 1 'Wave'", deleted);
			Assert.Contains("[robot] delete LIM 4 'Hi'", deleted);
			Assert.DoesNotContain("Wave", app.Do("show Files"));
			// With Wave gone, entry 2 of the list is Bow, yet it plays from its own slot 3.
			Assert.Contains("[robot] play LIM 3 'Bow' (3 s)", app.Do("tap FileButton(Clone)#2", "tap PlayLim", "wait 1"));
		}
	}

	[Fact]
	public void DebugConsoleSendsATypedCommandAndShowsTheAnswer()
	{
		using (var app = new App())
		{
			App.CheckedOnline("TALL-15");
			app.Connect(2);
			app.Do("tap DebugButton");
			// The hint names the typed command before Enter sends it.
			app.Do(Keys("01"));
			Assert.Contains("Hint  \"MeccaBrain Status", app.Do("show DebugScreen"));
			string shown = app.Do("tap Enter", "wait 1", "show Display");
			Assert.Contains("[robot] get status", shown);
			// The sent bytes are echoed after a prompt, then the robot's answer is shown.
			Assert.Contains("> 01 </color>", shown);
			Assert.Contains("01 01 02 01 07", shown);
		}
	}

	[Fact]
	public void DebugConsoleRecordsAScriptAndPlaysItBack()
	{
		using (var app = new App())
		{
			App.CheckedOnline("TALL-15");
			app.Connect(2);
			// Recording is on from here, so the command entered next is stored, not sent.
			app.Do("tap DebugButton", "tap RecordOff");
			app.Do(Keys("1C 01 00 00 01"));
			string recorded = app.Do("tap Enter", "tap RecordOn");
			// Nothing reached the robot while recording.
			Assert.DoesNotContain("[robot] set brain lights", recorded);
			string played = app.Do("tap PlayOff", "wait 1");
			// Playback sends the stored command, which lights blue and yellow.
			Assert.Contains("[robot] set brain lights: blue on, red off, green off, yellow on", played);
			// After playback the play button is back in its off state.
			Assert.Contains("PlayOff", app.Do("show DebugScreen"));
		}
	}

	[Fact]
	public void PresetsPlayAndANewMotionIsRecordedFromTheRobot()
	{
		using (var app = new App())
		{
			App.CheckedOnline("TALL-15");
			app.Connect(2);
			Assert.Contains("[robot] play preset 2 'Celebrate'", app.Do("tap DebugButton", "tap PresetCelebrate"));
			// RecordLim records into slot 4, the first free one after the three stored motions.
			string recorded = app.Do("tap RecordLim", "robot servo 2 60", "wait 6");
			Assert.Contains("[robot] recorded LIM 4 'LIM 4' (5 s)", recorded);
			// The motion count kept in the link's status follows the recording, from 3 to 4.
			Assert.Equal(4, MainScene.ble.status[BluetoothLE.STATUS_LIM_COUNT]);
		}
	}

	[Fact]
	public void RenameIsRefusedForANameAnotherListedMotionHas()
	{
		using (var app = new App())
		{
			App.CheckedOnline("TALL-15");
			app.Connect(2);
			app.Do("tap LoadTab", "wait 1", "tap LimTab", "wait 1");
			// The new name matches entry 2's, so the alert shows and no rename is sent.
			string refused = app.Do("tap FileButton(Clone)#1", "type LimName Dance", "tap RenameLim", "show Root/AlertDialog(Clone)");
			Assert.Contains("A file with that name already exists.", refused);
			Assert.DoesNotContain(SimulatedRobot.Received, r => r.StartsWith("rename"));
			// Once 'Bow' is deleted and the list shown again, its name is free.
			app.Do("tap AlertOK", "tap CancelLim", "tap FileButton(Clone)#3", "tap DeleteLim", "tap AlertOK", "wait 2", "tap SavedTab", "tap LimTab", "wait 1");
			// Names are checked against the list as last shown, so once it is reloaded without Bow
			// the rename goes through.
			Assert.Contains("[robot] rename LIM 1 'Wave' to 'Bow'", app.Do("tap FileButton(Clone)#1", "type LimName Bow", "tap RenameLim", "wait 1"));
		}
	}

	[Fact]
	public void ModuleMismatchShowsTheErrorUntilTheArmIsPluggedBack()
	{
		using (var app = new App())
		{
			App.CheckedOnline("NOARM-15");
			// Entry 7 is NOARM-15, the robot whose modules do not match.
			app.Connect(7);
			Assert.Equal(SimulatedRobot.MISMATCH_ROBOT, SimulatedRobot.ConnectedRobot);
			string error = app.Do("show ModuleError");
			Assert.Contains("Rescan", error);
			app.Do("tap DebugButton");
			// Sending this command from the console stands for plugging the arm back; three
			// seconds later the error panel is gone.
			app.Do(Keys("04 01 01 01 00 01 01 02 00 01 01 01 00 00 00 00 00"));
			app.Do("tap Enter", "wait 3");
			Assert.Contains("not shown: ModuleError", app.Do("show ModuleError"));
		}
	}

	[Fact]
	public void ModuleErrorRescanDropsTheRobotAndScansAgain()
	{
		using (var app = new App())
		{
			App.CheckedOnline("NOARM-15");
			app.Connect(7);
			// Rescan drops the link and scans again, so the new list includes TALL-15.
			string rescan = app.Do("tap Rescan", "wait 3", "show MeccaList");
			Assert.Contains("[robot] Pelrolix NOARM-15: link down", rescan);
			Assert.Contains("Label  \"Pelrolix TALL-15\"", rescan);
			Assert.Contains("not shown: ModuleError", app.Do("show ModuleError"));
		}
	}

	[Fact]
	public void OfflineFirstConnectionAsksToGoOnlineAndDroneAsksFirst()
	{
		using (var app = new App())
		{
			// With no CheckedOnline call, the first connection asks to go online, and ButtonOne
			// drops the link.
			app.Connect(2);
			Assert.Contains("Message  \"Connect your robot to check its firmware.\"", app.Do("show AppVersion"));
			Assert.Contains("[robot] Pelrolix TALL-15: link down", app.Do("tap ButtonOne", "wait 1"));
			// Entry 1 shows a drone warning first; connecting anyway reaches the same firmware
			// question.
			string drone = app.Do("wait 3", "tap MeccaSelector(Clone)#1", "wait 2", "show DroneWarning");
			Assert.Contains("ConnectAnyway", drone);
			Assert.Contains("Message  \"Connect your robot to check its firmware.\"", app.Do("tap ConnectAnyway", "wait 1", "show AppVersion"));
		}
	}
}
