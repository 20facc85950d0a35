// Practice without a robot and driving the robot live from the animation page, as a user
// would, then the rules they rest on: the slider's range, the brain's lights, the 3D robot's solver.
using System.Linq;
using UnityEngine;
using Xunit;

public class LiveControlTests
{
	static string[] Names(PelrolixConfig robot)
	{
		return robot.modules.Select(m => m.name).ToArray();
	}

	// Connects TALL-15 and opens the animation page on its 3D robot.
	static App Animate()
	{
		var app = new App();
		App.CheckedOnline("TALL-15");
		app.Connect();
		app.Do("tap AnimateTab", "wait 2");
		return app;
	}

	[Fact]
	public void PracticeRobotsOpenTheBuilderPagesOnTheirModules()
	{
		using (var app = new App())
		{
			app.Do("wait 3", "tap Skip", "wait 1", "tap AnimateTab", "wait 1", "tap ClosePractice", "wait 1");
			Assert.True(MainScene.pages.scanningPage.Active);
			Assert.False(MainScene.pages.animBuilder.Active);
			app.Do("tap AnimateTab", "wait 1", "tap PracticeTall", "wait 2", "tap CurrentMode", "wait 1", "tap SlidersMode", "wait 2");
			Assert.Equal(new[] { "LEFT arm", "Body", "RIGHT arm", "FEET", "Head" }, Names(MainScene.pages.currentPelrolix));
			// Each slider moves its own servo only: the first of the left arm, the second of the right arm.
			string modules = app.Do("slide ServoAngle#1 30", "slide ServoAngle#7 -60", "show Modules");
			Assert.Equal(new[] { "30", "0", "0", "0", "0", "0", "-60", "0", "0", "0", "0" }, modules.Split('\n').Where(l => l.Contains("ServoAngle")).Select(l => l.Split(' ').Last()));
			app.Do("tap BehaviorTab", "wait 2");
			Assert.True(MainScene.pages.behaviorPage.Active);
		}
		using (var app = new App())
		{
			app.Do("wait 3", "tap Skip", "wait 1", "tap BehaviorTab", "wait 1", "tap PracticeShort", "wait 2", "tap ButtonClose", "wait 1");
			Assert.True(MainScene.pages.behaviorPage.Active);
			Assert.Equal(new[] { "LEFT arm", "Body", "RIGHT arm", "FEET", "Head" }, Names(MainScene.pages.currentPelrolix));
			app.Do("tap AnimateTab", "wait 2");
			Assert.Contains("ShortPelrolix", app.Do("show AnimBuilder"));
		}
	}

	[Fact]
	public void SlidersWheelsAndLightsReachTheRobot()
	{
		using (var app = Animate())
		{
			app.Do("tap CurrentMode", "wait 1", "tap SlidersMode", "wait 2");
			Assert.Contains("[robot] set servo positions: servo 6 -> 76", app.Do("slide ServoAngle#1 45", "wait 1"));
			Assert.Contains("[robot] set servo positions: servo 6 -> 163", app.Do("slide ServoAngle#1 -30", "wait 1"));
			string wheel = app.Do("hold WheelForward#1 1");
			Assert.True(wheel.IndexOf("left forward 255") < wheel.LastIndexOf("left stop, right stop"));

			app.Do("tap CurrentMode", "wait 1", "tap LightsMode", "wait 1");
			Assert.Contains("[robot] set module lights: module 2 -> #FFFFFF", app.Do("tap LightColor", "tap ColorWheel", "tap PickerOK", "wait 1"));
			Assert.Contains("[robot] set servo lights: servo 4 -> white", app.Do("tap ServoColor#4", "tap ColorWheel", "tap PickerOK", "wait 1"));

			app.Do("tap CurrentMode", "wait 1", "tap Mode1", "wait 1", "tap CurrentMode", "wait 1", "tap LightsMode", "wait 1");
			Assert.Contains("[robot] set servo lights: servo 9 -> white", app.Do("tap ServoLight9", "tap ColorWheel", "tap PickerOK", "wait 1"));
			Assert.Contains("[robot] set brain lights: blue on, red off, green off, yellow off", app.Do("tap BrainBlue", "wait 1"));
		}
	}

	[Fact]
	public void AServoValuePastTheEndOfTheSliderIsClamped()
	{
		using (var app = Animate())
		{
			app.Do("tap CurrentMode", "wait 1", "tap SlidersMode", "wait 2");
			string sent = app.Do("slide ServoAngle#4 120", "wait 1");
			Assert.Contains("[robot] set servo positions: servo 4 -> 24", sent);
			Assert.Contains("ServoAngle  slider 90", app.Do("show ServoSlider(Clone)#4"));
			Assert.Contains("[robot] set servo positions: servo 4 -> 232", app.Do("slide ServoAngle#4 -500", "wait 1"));
		}
	}

	[Fact]
	public void ABrainLightTurnsOnInItsColourAndOffAgain()
	{
		using (var app = Animate())
		{
			app.Do("tap CurrentMode", "wait 1", "tap LightsMode", "wait 1");
			Assert.Contains("yellow on", app.Do("tap BrainYellow", "wait 1"));
			Assert.Contains("[robot] set brain lights: blue off, red off, green off, yellow off", app.Do("tap BrainYellow", "wait 1"));
		}
	}

	[Fact]
	public void DraggingAHandleTurnsTheServosOfItsChainTowardsTheDrop()
	{
		using (var app = Animate())
		{
			// The left hand, dropped at the head, folds the arm up: shoulder and elbow turn.
			string sent = app.Do("drag DraggableButton(Clone)#1 Head 0.5", "wait 1");
			Assert.Contains("[robot] set servo positions: servo 6 -> 76, servo 7 -> 24", sent);
			var arm = MainScene.pages.animBuilder.transform.Find("TallPelrolix/LEFT arm/Servo1").GetComponent<Servo3D>();
			Assert.Equal(45f, arm.Angle, 0.5f);
			// The look handle turns the head only, towards the side it is dropped on.
			Assert.Contains("[robot] set servo positions: servo 9 -> 103", app.Do("drag DraggableButton(Clone)#3 RIGHT arm 0.5", "wait 1"));
			// The turn button moves the tutorial on only while it runs.
			Assert.DoesNotContain("Exception", app.Do("tap RotateRight", "wait 1"));
		}
	}
}
