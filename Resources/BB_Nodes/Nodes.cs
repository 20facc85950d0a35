// The behaviour builder's node prefabs (BB_Nodes/...). A node is a 100x100 block: its node class, an
// Image, a Button (opens its editor), DragMe (on the surface: dragging it moves it) and DropMe (what
// is dropped on it), its checkConection with the points under "ConnectionPoints" (0 top, 1 right,
// 2 bottom, 3 left; a brain-button trigger's 4-7 are its green, blue, yellow and red outputs) and
// the delete button "ButtonXClose". With them the start object, the arrow (line, head, segment), the
// swipe mark and the mark on the node that is running.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class BBNodes
{
	static readonly Vector2[] s_points =
	{
		new Vector2(0f, 50f), new Vector2(50f, 0f), new Vector2(0f, -50f), new Vector2(-50f, 0f),
		new Vector2(-36f, -50f), new Vector2(-12f, -50f), new Vector2(12f, -50f), new Vector2(36f, -50f)
	};

	// The connection points of a block, under "ConnectionPoints".
	static ConnectionPoint[] Points(GameObject block, int count)
	{
		var inner = Prefab.Add(block, "ConnectionPoints");
		var points = new ConnectionPoint[count];
		string[] names = { "Top", "Right", "Bottom", "Left", "Green", "Blue", "Yellow", "Red" };
		for (int i = 0; i < count; i++)
		{
			points[i] = Prefab.Add<ConnectionPoint>(inner, names[i]);
			points[i].transform.localPosition = s_points[i];
			points[i].index = i;
		}
		return points;
	}

	static GameObject Block(string name, float width = 100f)
	{
		var block = Prefab.Add(null, name, typeof(Image));
		((RectTransform)block.transform).sizeDelta = new Vector2(width, 100f);
		return block;
	}

	// A node of the given class; the node class comes last, its Awake reads the others.
	public static GameObject Node(string name, Type nodeClass, int points = 4)
	{
		var node = Block(name);
		node.AddComponent<Button>();
		node.AddComponent<DragMe>().isOnSurface = true;
		node.AddComponent<DropMe>();
		node.AddComponent<checkConection>().conPoints = Points(node, points);
		Prefab.Button(node, "ButtonXClose");
		node.AddComponent(nodeClass);
		return node;
	}

	// A digits display shown on a node (ShowTimer, ShowCounter, ShowTimeOfDay): Text children in
	// the order the node reads them.
	public static GameObject Digits(string name, params string[] digits)
	{
		var show = Prefab.Add(null, name);
		foreach (var digit in digits)
			Prefab.Text(show, digit, "0");
		return show;
	}

	[Prefab("BB_Nodes/Start")]
	static GameObject Start()
	{
		var start = Block("Start");
		start.AddComponent<checkConection>().conPoints = Points(start, 4);
		Prefab.Text(start, "Label", "Start");
		return start;
	}

	// The arrow out of a connection point: the line (ArrowHelper) and the head the user drags onto
	// a node to connect it (ArrowPointHelper, DragDrop).
	[Prefab("BB_Nodes/Arrow")]
	static GameObject Arrow()
	{
		var arrow = Prefab.Add<ArrowHelper>(null, "ArrowLine");
		arrow.headPrefab = (GameObject)Resources.Load("BB_Nodes/ArrowHead");
		arrow.linePrefab = (GameObject)Resources.Load("BB_Nodes/ArrowSegment");
		var drag = Prefab.Add<Image>(arrow.gameObject, "DragLine");
		drag.gameObject.SetActive(false);
		Prefab.Set(arrow, "m_dragLine", (RectTransform)drag.transform);
		return arrow.gameObject;
	}

	[Prefab("BB_Nodes/ArrowHead")]
	static GameObject ArrowHead()
	{
		var head = Prefab.Add<ArrowPointHelper>(null, "ArrowHead", typeof(Image));
		head.arrowCol = head.GetComponent<Image>();
		head.gameObject.AddComponent<DragDrop>().currentType = DragDrop.OBJ_TYPE.ARROW;
		return head.gameObject;
	}

	[Prefab("BB_Nodes/ArrowSegment")]
	static GameObject ArrowSegment()
	{
		return Prefab.Add(null, "ArrowSegment", typeof(Image));
	}

	[Prefab("BB_Nodes/RunComponent")]
	static GameObject RunComponent()
	{
		var mark = Prefab.Add<Image>(null, "Running");
		mark.tag = "RunComponent";
		return mark.gameObject;
	}

	[Prefab("BB_Nodes/SwipeArt")]
	static GameObject SwipeArt()
	{
		return Prefab.Add(null, "SwipeMark", typeof(Image));
	}

	// The else slot to the right of a node: what runs when the node's check fails.
	[Prefab("BB_Nodes/ElseNode")]
	static GameObject ElseNode()
	{
		var slot = Block("ElseNode");
		slot.AddComponent<DropMe>();
		slot.AddComponent<checkConection>().conPoints = Points(slot, 4);
		var node = slot.AddComponent<ElseNode>();
		var image = Prefab.Add(slot, "ElseImage", typeof(Image));
		Prefab.Set(node, "elseImage", image.transform);
		Prefab.Set(node, "centerLoc", Prefab.Add(slot, "Center").transform);
		Prefab.Set(node, "adjacentLoc", Prefab.Add(slot, "Adjacent").transform);
		return slot;
	}

	// Two nodes joined by AND/OR (tap "Logic" to switch), with an empty slot each side.
	[Prefab("BB_Nodes/ComboNode")]
	static GameObject ComboNode()
	{
		var combo = Node("ComboNode", typeof(ComboNode));
		var node = combo.GetComponent<ComboNode>();
		Prefab.Set(node, "m_logicLabel", Prefab.Text(Prefab.Button(combo, "Logic", node, "ToggleLogic").gameObject, "Text", "AND"));
		Prefab.Set(node, "m_ifPlay", Prefab.Text(combo, "IfPlay", "IF"));
		var bad = Prefab.Add(combo, "Invalid", typeof(Image));
		Prefab.Set(node, "m_badHighlight", bad);
		var places = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			places[i] = Prefab.Add(combo, i == 0 ? "First" : "Second").transform;
			places[i].localPosition = new Vector3(i == 0 ? -25f : 25f, 0f, 0f);
			var empty = Prefab.Add<ComboEmptyTarget>(combo, i == 0 ? "EmptyFirst" : "EmptySecond", typeof(Image), typeof(DropMe));
			empty.targetNode = i + 1;
			empty.parentNode = node;
			empty.transform.localPosition = places[i].localPosition;
			Prefab.Set(node, i == 0 ? "m_emptyOne" : "m_emptyTwo", empty.gameObject);
		}
		Prefab.Set(node, "m_transformPoints", places);
		return combo;
	}

	[Prefab("BB_Nodes/DecisionTimer")]
	static GameObject Timer() { return Node("Timer", typeof(CreateTimerEditor)); }

	[Prefab("BB_Nodes/DecisionCounter")]
	static GameObject Counter() { return Node("Counter", typeof(CreateCounter)); }

	[Prefab("BB_Nodes/DecisionTimeOfDay")]
	static GameObject TimeOfDay() { return Node("TimeOfDay", typeof(CreateTimeOfDayEditor)); }

	[Prefab("BB_Nodes/TriggerButton")]
	static GameObject ButtonTrigger() { return Node("ButtonTrigger", typeof(TriggerButton)); }

	[Prefab("BB_Nodes/TriggerVoice")]
	static GameObject VoiceTrigger() { return Node("VoiceTrigger", typeof(TriggerVoice)); }

	[Prefab("BB_Nodes/TriggerServo")]
	static GameObject ServoTrigger() { return Node("ServoTrigger", typeof(TriggerServo)); }

	[Prefab("BB_Nodes/OutputText")]
	static GameObject OutputText() { return Node("OutputText", typeof(TextNode)); }

	[Prefab("BB_Nodes/OutputServo")]
	static GameObject OutputServo() { return Node("OutputServo", typeof(OutputServo)); }

	[Prefab("BB_Nodes/OutputMotor")]
	static GameObject OutputMotor() { return Node("OutputMotor", typeof(OutputMotor)); }

	[Prefab("BB_Nodes/OutputLedServo")]
	static GameObject OutputLedServo() { return Node("OutputLedServo", typeof(CreateLedServo)); }

	[Prefab("BB_Nodes/OutputEyeLight")]
	static GameObject OutputEyeLight() { return Node("OutputEyeLight", typeof(CreateEyeLight)); }

	[Prefab("BB_Nodes/OutputMeccaBrain")]
	static GameObject OutputMeccaBrain() { return Node("OutputMeccaBrain", typeof(CreateMecaBrain)); }

	// The brain-button trigger shows the colours it waits for, one output arrow each.
	[Prefab("BB_Nodes/TriggerMeccaBrain")]
	static GameObject TriggerMeccaBrain()
	{
		var node = Node("TriggerMeccaBrain", typeof(TriggerMeccaBrain), 8);
		foreach (var color in new[] { "Blue", "Green", "Red", "Yellow" })
		{
			var shown = Prefab.Add(node, color + "Button", typeof(Image));
			shown.SetActive(false);
			Prefab.Set(node.GetComponent<TriggerMeccaBrain>(), color.Substring(0, 1).ToLower() + "Button", shown);
		}
		return node;
	}

	// A file block (animation, sound): the picture of its type and the chosen file's title.
	[Prefab("BB_Nodes/FileAnim")]
	static GameObject FileAnim()
	{
		var node = Node("FileAnim", typeof(BehaviorNodeAnim));
		node.AddComponent<fileObjectInformation>().MyInfoFile = new fileObjectInformation.MyInformationFile { title = Prefab.Text(node, "Title"), filePath = "" };
		return node;
	}
}
