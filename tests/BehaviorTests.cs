// The behaviour builder from the start: build a behaviour, play it on the robot and save,
// load, start anew and delete it, driven as a user would, then the rules the builder enforces
// and the branches playing takes.
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the behaviour builder with App.Do commands after OpenBuilder connects a robot, then
/// checks the nodes through their components, the JSON from buildBehavior.instance.JsonExport, the
/// saved files and the commands in SimulatedRobot.Received. Nodes are reached by path with Top, the
/// node joined to the start with StartsWith, and the order of robot commands with Heard, which
/// searches from a count taken just before playing. A save is checked by comparing the JSON
/// exported before saving with the file, or with the JSON after loading it back.
/// </summary>
public class BehaviorTests
{
	/// <summary>
	/// Path of the build area; Top and the drag commands put a node's clone name after it to reach
	/// that node and its arrow heads.
	/// </summary>
	const string Area = "Root/BehaviorPage/Workspace/BuildWindow/BuildArea/";

	// A returning user connects a robot from the scan page, opens the behaviour builder from the
	// drawer and closes the builder's help.
	static App OpenBuilder()
	{
		var app = new App();
		// Stores the firmware decision for TALL-15, the robot that Connect picks by default,
		// before connecting.
		App.CheckedOnline("TALL-15");
		app.Connect();
		app.Do("tap BehaviorTab", "wait 1", "tap ButtonClose", "wait 1");
		return app;
	}

	static BehaviorNode StartsWith()
	{
		// BuildAreaObjects[0] is the start node: after NewBehavior it is the only object left. Its
		// objectConnected is the node the behaviour begins with, and it is null when nothing is
		// joined to the start.
		return buildBehavior.BuildAreaObjects[0].GetComponent<checkConection>().objectConnected;
	}

	static T Top<T>(string name) where T : Component
	{
		// Resolves the path under the build area through Commands.Find and returns that node's
		// component of type T.
		return Commands.Find(Area + name).GetComponent<T>();
	}

	// Where the robot first heard a command containing these words, from the given place on; -1 if not.
	static int Heard(string words, int from = 0)
	{
		// Searching from the count taken before Play ignores what the robot received while
		// connecting and building. Comparing returned indices checks order, but -1 must be ruled
		// out first, because it sorts before any real index.
		for (int i = from; i < SimulatedRobot.Received.Count; i++)
		{
			if (SimulatedRobot.Received[i].Contains(words))
				return i;
		}
		return -1;
	}

	[Fact]
	public void PlaysLightsThenWaitsForTheBrainButtonThenMovesTheServo()
	{
		using (var app = OpenBuilder())
		{
			// Eye light, brain LEDs (blue, red), servo 1 green; a servo output at 45 degrees, then a
			// brain-button trigger whose blue output leads to it.
			app.Do("tap ModeSwitch", "drag LedServoIcon BuildArea", "tap EyeLights", "tap ColorWheel", "tap LightDone",
				"drag LedServoIcon BuildArea", "tap BrainLights", "tap LedBlue", "tap LedRed", "tap LightDone",
				"drag " + Area + "OutputLedServo(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) OutputLedServo(Clone)#2",
				"drag LedServoIcon BuildArea", "tap ServoLights", "tap Servo1:1", "tap LightGreen", "tap LightDone",
				"drag OutputServoIcon BuildArea", "slide AngleSlider 45", "tap ServoDone",
				"tap ModeSwitch", "drag MeccabrainTriggerIcon BuildArea", "tap LedBlue", "tap BrainDone",
				"drag " + Area + "TriggerMeccaBrain(Clone)/ConnectionPoints/Blue/ArrowHead(Clone) OutputServo(Clone)");
			// Exported before playing and saving, so the comparison after loading back shows that
			// saving and loading kept every node and join.
			string built = buildBehavior.instance.JsonExport().ToJson();
			// Commands received from here on belong to this play.
			int start = SimulatedRobot.Received.Count;
			app.Do("tap PlayBehaviorButton", "wait 7");
			int eyes = Heard("set module lights: module 2 -> #FFFFFF", start);
			int brain = Heard("set brain lights: blue on, red on, green off", start);
			int servoLight = Heard("set servo lights: servo 1 -> green", start);
			// Checks the order in which the three commands first appear: the eye light, then the
			// brain LEDs, then the servo light. On failure the message lists every received
			// command.
			Assert.True(eyes >= 0 && eyes < brain && brain < servoLight, string.Join("\n", SimulatedRobot.Received));
			// The servo output sits behind the brain-button trigger, so no position has been sent
			// yet.
			Assert.Equal(-1, Heard("set servo positions", start));

			// Pressing blue alone sends no position. Only after the release does the servo output
			// run, and its command must come after the servo light's.
			app.Do("robot press blue", "wait 1");
			Assert.Equal(-1, Heard("set servo positions", start));
			app.Do("robot release blue", "wait 2");
			Assert.True(Heard("set servo positions: servo 1 -> 76", start) > servoLight);

			// Saved and loaded back, the behaviour has the same nodes and joins.
			app.Do("tap FileMenuButton", "tap SaveBehavior", "type FileName lights", "tap SaveFile", "wait 1",
				"tap FileMenuButton", "tap NewBehavior", "wait 1", "tap FileMenuButton", "tap LoadBehavior", "wait 1",
				"tap FileButton(Clone)", "tap EditBehavior", "wait 1");
			Assert.Equal(built, buildBehavior.instance.JsonExport().ToJson());
		}
	}

	[Fact]
	public void OfflineAnAnimationNodePlaysOnThePracticeRobotAndTheBehaviourGoesOn()
	{
		using (var app = new App())
		{
			app.Do("wait 3", "tap Skip", "wait 1", "tap AnimateTab", "wait 1", "tap PracticeTall", "wait 2", "tap ButtonClose",
				"tap CurrentMode", "wait 1", "tap SlidersMode", "wait 2", "slide TimelineSlider 5", "slide ServoAngle#1 45",
				"tap AnimFileButton", "tap SaveAnim", "type AnimName p1", "tap SaveAnimFile", "wait 1",
				"tap BehaviorTab", "wait 2", "tap ButtonClose", "wait 1", "tap ModeSwitch", "drag AnimIcon BuildArea", "wait 1",
				"tap FileButton(Clone)", "wait 1", "drag OutputTextIcon BuildArea", "type DisplayText after anim", "tap TextDone",
				"drag " + Area + "FileAnim(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) OutputText(Clone)");
			// The practice robot's camera; its depth tells whether the animation node is showing.
			var camera = BehaviorBuilderPage.Instance.tallPelrolix.GetComponent<MeccCameraReference>().meccCamera;
			float depth = camera.depth;
			// Half a second into playing, the depth is 6 while the animation plays. After it, the
			// text output shows and the depth is back to its earlier value.
			app.Do("tap PlayBehaviorButton", "wait 0.5");
			Assert.Equal(6f, camera.depth);
			Assert.Contains("DisplayedText  \"after anim\"", app.Do("wait 3", "show TextDisplay(Clone)"));
			Assert.Equal(depth, camera.depth);
			// Tapping the text display ends the behaviour.
			app.Do("tap TextDisplay(Clone)", "wait 1");
			Assert.False(buildBehavior.BehaviorIsRunning);
		}
	}

	[Fact]
	public void ADronesSlidersAndABehaviourOnItReachItsServos()
	{
		using (var app = new App())
		{
			// The first robot found is confirmed with ConnectAnyway. Its first angle slider
			// reaches servo 3, while the behaviour's servo output reaches servo 1.
			app.Connect(1);
			Assert.Contains("[robot] set servo positions: servo 3 -> 76", app.Do("tap ConnectAnyway", "wait 3", "tap AnimateTab", "wait 2", "tap ButtonClose", "slide ServoAngle#1 45", "wait 1"));
			app.Do("tap BehaviorTab", "wait 2", "tap ButtonClose", "wait 1", "tap ModeSwitch", "drag OutputServoIcon BuildArea", "slide AngleSlider 45", "tap ServoDone");
			Assert.Contains("[robot] set servo positions: servo 1 -> 76", app.Do("tap PlayBehaviorButton", "wait 3"));
		}
	}

	[Fact]
	public void ATimerWaitsItsTimeAndAServoTriggerWaitsForTheServoToMove()
	{
		using (var app = OpenBuilder())
		{
			// A 2 second timer, then a check that servo 1 is below -30 degrees, then servo 1 to -45.
			app.Do("drag TimerIcon BuildArea", "tap Seconds", "tap Value2", "wait 1", "tap TimerDone",
				"drag ServoIcon BuildArea", "slide AngleSlider -30", "tap Operator", "tap ServoCheckDone",
				"drag " + Area + "Timer(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) ServoTrigger(Clone)",
				"tap ModeSwitch", "drag OutputServoIcon BuildArea", "slide AngleSlider -45", "tap ServoDone",
				"drag " + Area + "ServoTrigger(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) OutputServo(Clone)");
			int start = SimulatedRobot.Received.Count;
			// At 1.5 s the 2 second timer has not finished, so the servo trigger has not asked for
			// positions.
			app.Do("tap PlayBehaviorButton", "wait 1.5");
			Assert.Equal(-1, Heard("get servo positions", start));
			app.Do("wait 3");
			// By 4.5 s the trigger has asked, but its check fails with the servo as it starts, so
			// the output sends nothing yet.
			Assert.True(Heard("get servo positions", start) >= 0);
			Assert.Equal(-1, Heard("set servo positions", start));
			// The robot reports servo 1 moved, the check holds, and the output's position is sent.
			app.Do("robot servo 1 200", "wait 2");
			Assert.True(Heard("set servo positions: servo 1 -> 180", start) >= 0);
		}
	}

	[Fact]
	public void WhenATriggersCheckFailsAndItsElseCheckHoldsTheElseBranchPlays()
	{
		using (var app = OpenBuilder())
		{
			// Servo 1 below -30 degrees leads to "Main"; its else, servo 1 above 30, to "Else".
			app.Do("drag ServoIcon BuildArea", "slide AngleSlider -30", "tap Operator", "tap ServoCheckDone",
				"tap ModeSwitch", "drag OutputTextIcon BuildArea", "type DisplayText Main", "tap TextDone",
				"drag OutputTextIcon BuildArea", "type DisplayText Else", "tap TextDone",
				"drag " + Area + "ServoTrigger(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) OutputText(Clone)#1",
				"drag " + Area + "ServoTrigger(Clone)/ConnectionPoints/Right/ArrowHead(Clone) OutputText(Clone)#2",
				"tap ModeSwitch", "drag ServoIcon ElseNode(Clone)", "slide AngleSlider 30", "tap ServoCheckDone");
			// With servo 1 as it starts, neither the check nor its else holds, so after 2 s no
			// text display has appeared.
			app.Do("tap PlayBehaviorButton", "wait 2");
			Assert.DoesNotContain("TextDisplay", app.Do("show BehaviorPage"));
			// Once servo 1 reports 40, the else check holds and the else branch's text is
			// displayed.
			app.Do("robot servo 1 40", "wait 2");
			Assert.Contains("DisplayedText  \"Else\"", app.Do("show TextDisplay(Clone)"));
			app.Do("tap TextDisplay(Clone)", "wait 1");
			Assert.False(buildBehavior.BehaviorIsRunning);
		}
	}

	[Fact]
	public void BuildsABehaviourOfEditedNodesCombinedJoinedWithAnElseAndDeletes()
	{
		using (var app = OpenBuilder())
		{
			// A timer of 2:01 and, dropped on it, a button trigger: the two combine (IF ... OR ...).
			app.Do("drag TimerIcon BuildArea", "tap Minutes", "tap Value2", "wait 1", "tap TimerDone",
				"drag ButtonTriggerIcon Timer(Clone)", "tap PictureStar", "tap ColorRed", "tap ButtonDone", "tap Logic");
			// A text output, joined from the combination by dragging its arrow's head onto it.
			app.Do("tap ModeSwitch", "drag OutputTextIcon BuildArea", "type DisplayText Hello", "tap TextDone",
				"drag " + Area + "ComboNode(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) OutputText(Clone)");
			// A button trigger with a second one dropped on it: the second is its else branch.
			app.Do("tap ModeSwitch", "drag ButtonTriggerIcon BuildArea", "tap ButtonDone",
				"drag ButtonTriggerIcon " + Area + "ButtonTrigger(Clone)", "tap PictureHeart", "tap ButtonDone", "wait 1");

			// The start leads to the combination of the timer and the button trigger.
			var combo = (ComboNode)StartsWith();
			Assert.Equal(ComboNode.LogicOperator.OR, combo.logic);
			// 121 is the 2:01 of the comment above in seconds, 2 × 60 + 1. The later save test
			// shows that an unedited timer holds 1 second, and that one minute makes 61.
			Assert.Equal(121, combo.firstNode.GetComponent<CreateTimerEditor>().TimerSeconds);
			var button = combo.secondNode.GetComponent<TriggerButton>();
			Assert.Equal("Star", button.buttonName);
			Assert.Equal(Color.red, button.buttonColor);
			var text = combo.GetComponent<checkConection>().objectConnected.GetComponent<TextNode>();
			Assert.Equal("Hello", text.text);
			var trigger = Top<TriggerButton>("ButtonTrigger(Clone)");
			// The text output leads on to the standalone button trigger, whose else slot holds the
			// Heart trigger.
			Assert.Same(trigger, text.GetComponent<checkConection>().objectConnected);
			Assert.Equal("Heart", trigger.elseNode.linkedNode.GetComponent<TriggerButton>().buttonName);
			// The start, the combination, the text and the trigger.
			Assert.Equal(4, buildBehavior.BuildAreaObjects.Count);

			// Held, the nodes wiggle with their delete buttons: deleting the text cuts it out.
			app.Do("hold " + Area + "OutputText(Clone) 3", "tap " + Area + "OutputText(Clone)/ButtonXClose", "wait 1");
			// Deleting the text clears the combination's link and leaves the trigger after it
			// without a parent.
			Assert.Null(combo.GetComponent<checkConection>().objectConnected);
			Assert.True(trigger.isOrphan);
			Assert.Equal(3, buildBehavior.BuildAreaObjects.Count);
			// Tapping the build window ends the deleting mode.
			app.Do("tap BuildWindow");
			Assert.False(buildBehavior.DELETING);
		}
	}

	[Fact]
	public void CombinationsTheRulesRefuseLeaveTheNodesApart()
	{
		using (var app = OpenBuilder())
		{
			app.Do("drag TimerIcon BuildArea", "tap TimerDone", "drag CounterIcon Timer(Clone)", "wait 1");
			// A counter dropped on a timer does not combine. The count stays at 2, the start and
			// the timer, so the refused counter is not placed either.
			Assert.Null(Top<BehaviorNode>("Timer(Clone)").comboParent);
			Assert.Equal(2, buildBehavior.BuildAreaObjects.Count);
			// A combination already holding two nodes takes no third: its second node stays the
			// button trigger and the count stays 2.
			app.Do("drag ButtonTriggerIcon Timer(Clone)", "tap ButtonDone", "drag CounterIcon ComboNode(Clone)", "wait 1");
			Assert.Equal(BehaviorNodeTypes.BehaviorNodeType.ButtonTrigger, Top<ComboNode>("ComboNode(Clone)").secondNode.NodeType);
			Assert.Equal(2, buildBehavior.BuildAreaObjects.Count);
			// The rules themselves: an animation with a servo output, or a voice trigger with an
			// audio file, cannot combine, while a timer and a text output can.
			Assert.False(BehaviorNode.CanCombine(BehaviorNodeTypes.BehaviorNodeType.Anim, BehaviorNodeTypes.BehaviorNodeType.OutputServo));
			Assert.False(BehaviorNode.CanCombine(BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger, BehaviorNodeTypes.BehaviorNodeType.FileAudio));
			Assert.True(BehaviorNode.CanCombine(BehaviorNodeTypes.BehaviorNodeType.Timer, BehaviorNodeTypes.BehaviorNodeType.OutputText));
		}
	}

	[Fact]
	public void AnElseSlotTakesOnlyATriggerAndAnOutputHasNone()
	{
		using (var app = OpenBuilder())
		{
			// The button's else arrow, dragged onto the text, opens its else slot.
			app.Do("drag ButtonTriggerIcon BuildArea", "tap ButtonDone", "tap ModeSwitch", "drag OutputTextIcon BuildArea", "tap TextDone",
				"drag " + Area + "ButtonTrigger(Clone)/ConnectionPoints/Right/ArrowHead(Clone) OutputText(Clone)", "wait 1");
			var trigger = Top<TriggerButton>("ButtonTrigger(Clone)");
			// Dragging the else arrow's head onto the text links the text as the else connection
			// and opens the trigger's else slot.
			Assert.Same(Top<TextNode>("OutputText(Clone)"), trigger.GetComponent<checkConection>().elseConnected);
			// An output dropped on the else slot is refused and the slot stays empty.
			app.Do("drag OutputTextIcon ElseNode(Clone)", "wait 1");
			Assert.Null(trigger.elseNode.linkedNode);
			// A trigger such as the timer fills the slot.
			app.Do("tap ModeSwitch", "drag TimerIcon ElseNode(Clone)", "tap TimerDone", "wait 1");
			Assert.Equal(BehaviorNodeTypes.BehaviorNodeType.Timer, trigger.elseNode.linkedNode.NodeType);
			// An output node gets no else slot at all.
			Assert.Null(Top<TextNode>("OutputText(Clone)").elseNode);
		}
	}

	[Fact]
	public void SavesLoadsStartsAnewAndDeletesABehaviour()
	{
		using (var app = OpenBuilder())
		{
			app.Do("drag TimerIcon BuildArea", "tap TimerDone", "drag ButtonTriggerIcon Timer(Clone)", "tap ButtonDone", "tap Logic",
				"tap ModeSwitch", "drag OutputTextIcon BuildArea", "type DisplayText Hi", "tap TextDone",
				"drag " + Area + "ComboNode(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) OutputText(Clone)");
			string built = buildBehavior.instance.JsonExport().ToJson();
			app.Do("tap FileMenuButton", "tap SaveBehavior", "type FileName dance", "tap SaveFile", "wait 1");
			string file = Path.Combine(FileHelper.savePath, "dance.bbfile");
			// The file holds exactly the JSON the builder exports.
			Assert.Equal(built, File.ReadAllText(file));

			app.Do("tap FileMenuButton", "tap NewBehavior", "wait 1");
			// NewBehavior leaves only the start, joined to nothing.
			Assert.Single(buildBehavior.BuildAreaObjects);
			Assert.Null(StartsWith());

			string list = app.Do("tap FileMenuButton", "tap LoadBehavior", "wait 1", "show Files");
			Assert.Contains("Label  \"dance\"", list);
			app.Do("tap FileButton(Clone)", "tap EditBehavior", "wait 1");
			// Loading restores the same JSON and the text output joined after the combination.
			Assert.Equal(built, buildBehavior.instance.JsonExport().ToJson());
			Assert.Equal("Hi", StartsWith().GetComponent<checkConection>().objectConnected.GetComponent<TextNode>().text);

			app.Do("tap FileMenuButton", "tap LoadBehavior", "wait 1", "tap FileButton(Clone)", "tap DeleteBehavior", "tap AlertOK", "wait 1");
			// Deleting after the AlertOK confirmation removes the file from the save folder.
			Assert.False(File.Exists(file));
		}
	}

	[Fact]
	public void ABehaviourWithAMotorOutputLoadsBackAndPlaysIt()
	{
		using (var app = OpenBuilder())
		{
			app.Do("tap ModeSwitch", "drag OutputServoIcon BuildArea", "slide AngleSlider 45", "tap ServoDone",
				"drag OutputMotorIcon BuildArea", "slide MotorRightDirection 1", "slide MotorLeftDirection 1", "tap Seconds", "tap Value2", "wait 1", "tap MotorDone",
				"drag " + Area + "OutputServo(Clone)/ConnectionPoints/Bottom/ArrowHead(Clone) OutputMotor(Clone)");
			string built = buildBehavior.instance.JsonExport().ToJson();
			app.Do("tap FileMenuButton", "tap SaveBehavior", "type FileName m1", "tap SaveFile", "wait 1", "tap FileMenuButton", "tap NewBehavior", "wait 1",
				"tap FileMenuButton", "tap LoadBehavior", "wait 1", "tap FileButton(Clone)", "tap EditBehavior", "wait 1");
			// The motor output survives saving and loading, like the other nodes.
			Assert.Equal(built, buildBehavior.instance.JsonExport().ToJson());
			int start = SimulatedRobot.Received.Count;
			app.Do("tap PlayBehaviorButton", "wait 5");
			int servo = Heard("set servo positions: servo 1 -> 76", start);
			// The servo's position is sent before the motor command.
			Assert.True(servo >= 0 && servo < Heard("left forward 5, right forward 5", start), string.Join("\n", SimulatedRobot.Received));
		}
	}

	[Fact]
	public void AFileNameLeftEmptyCannotBeSavedAndAnExistingOneAsksFirst()
	{
		using (var app = OpenBuilder())
		{
			app.Do("drag TimerIcon BuildArea", "tap TimerDone");
			string dialog = app.Do("tap FileMenuButton", "tap SaveBehavior", "tap SaveFile", "wait 1", "show FileNameDialog");
			// With the name left empty, SaveFile stays disabled, and no .bbfile is written.
			Assert.Contains("SaveFile  disabled", dialog);
			Assert.Empty(Directory.GetFiles(FileHelper.savePath, "*.bbfile"));
			app.Do("type FileName dance", "tap SaveFile", "wait 1");
			app.Do("tap " + Area + "Timer(Clone)", "tap Minutes", "tap Value1", "wait 1", "tap TimerDone");
			// Saving again under the same name shows the alert before anything is written.
			string asked = app.Do("tap FileMenuButton", "tap SaveBehavior", "type FileName dance", "tap SaveFile", "wait 1", "show AlertDialog(Clone)");
			Assert.Contains("AlertOK", asked);
			// Until AlertOK, the file still holds the first save's timer of 1 second.
			Assert.Contains("\"TimerSeconds\":1}", File.ReadAllText(Path.Combine(FileHelper.savePath, "dance.bbfile")));
			app.Do("tap AlertOK", "wait 1");
			// After AlertOK it holds the edited timer: one minute plus the default second, 61.
			Assert.Contains("\"TimerSeconds\":61}", File.ReadAllText(Path.Combine(FileHelper.savePath, "dance.bbfile")));
		}
	}

	[Fact]
	public void EachNodesPopUpOpensOnItsDropAndItsEditsReachTheNode()
	{
		using (var app = OpenBuilder())
		{
			app.Do("drag TimeOfDayIcon BuildArea", "tap Hours", "tap Value3", "wait 1", "tap Rule", "tap Value1", "wait 1",
				"tap AmPm", "tap Value1", "wait 1", "tap TimeOfDayDone");
			var time = Top<CreateTimeOfDayEditor>("TimeOfDay(Clone)");
			Assert.Equal(4, time.timerHour);
			Assert.True(time.isPM);
			Assert.Equal(CreateTimeOfDayEditor.Compare.greaterThan, time.compareType);

			app.Do("drag CounterIcon BuildArea", "tap Tens", "tap Value4", "wait 1", "tap Ones", "tap Value2", "wait 1", "tap CounterDone");
			// The tens digit 4 and the ones digit 2 make 4 × 10 + 2 = 42.
			Assert.Equal(42, Top<CreateCounter>("Counter(Clone)").CounterMax);

			app.Do("drag ServoIcon BuildArea", "slide AngleSlider -30", "tap Operator", "tap ServoCheckDone");
			var check = Top<TriggerServo>("ServoTrigger(Clone)").inputs[0];
			Assert.Equal(-30, check.angle);
			Assert.Equal(LogicOp.less, check.operation);

			app.Do("tap ModeSwitch", "drag OutputServoIcon BuildArea", "slide AngleSlider 45", "tap SpeedStep", "tap ServoDone");
			var servo = Top<OutputServo>("OutputServo(Clone)");
			Assert.Equal(45, servo.angle);
			Assert.Equal(70, servo.speed);

			app.Do("drag OutputMotorIcon BuildArea", "slide MotorRightDirection 1", "slide MotorLeftDirection -1", "tap Seconds", "tap Value5", "wait 1", "tap MotorDone");
			var motors = Top<OutputMotor>("OutputMotor(Clone)").Motors;
			// The first motor follows the right direction slider and the second the left.
			Assert.Equal(RollerComponent.DIRECTION.FORWARD, motors[0].Direction);
			Assert.Equal(RollerComponent.DIRECTION.BACKWARD, motors[1].Direction);
			Assert.Equal(5, motors[0].durationInSeconds);

			app.Do("drag LedServoIcon BuildArea", "tap EyeLights", "tap ColorWheel", "slide Fade 3", "tap LightDone");
			var light = Top<CreateLedServo>("OutputLedServo(Clone)");
			Assert.Equal(BBLightEditor.LightType.Eyes, light.lightType);
			Assert.Equal(3f, light.fadeValue);
			Assert.Equal(Color.white, light.wheelImageColor);

			app.Do("tap ModeSwitch", "drag MeccabrainTriggerIcon BuildArea", "tap LedYellow", "tap BrainDone");
			Assert.True(Top<TriggerMeccaBrain>("TriggerMeccaBrain(Clone)").YellowBtn);
			// Choosing the yellow LED gives the trigger a Yellow connection point with its own
			// arrow head.
			Assert.Contains("ArrowHead(Clone)", app.Do("show " + Area + "TriggerMeccaBrain(Clone)/ConnectionPoints/Yellow"));
			// Each Done tap closed its node's editor panel, so none is left open.
			Assert.Null(buildBehavior.activeEditorPanel);
		}
	}
}
