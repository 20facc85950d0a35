// The typed commands that stand in for the user's touches (tap, hold, drag, type, slide, wait, show,
// robot, mic, quit), run against the objects of the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs one typed line per Run call: the first word picks an action on the scene's objects through
/// EventSystem, Player, Microphone or SimulatedRobot, and results and errors are written to output.
/// Find resolves each object argument by path or by name among the active roots, and throws
/// CommandException when nothing matches or several do. Run catches that exception and
/// missing-argument errors, so a bad line only prints a message. Tap, Type and Robot run
/// Player.Frame afterwards so the scene updates before the next line. Show and Values print the
/// active hierarchy as indented text with each object's visible texts and control states.
/// </summary>
public class Commands
{
	/// <summary>
	/// Set only by the quit command; the read loop in Program stops once it is true.
	/// </summary>
	public bool quit;
	/// <summary>
	/// Every message and the show output go here.
	/// </summary>
	public TextWriter output = Console.Out;

	public void Run(string line)
	{
		// At most three pieces, the third keeping the rest of the line with its spaces: "type Name
		// hello world" gives words[2] = "hello world", and "drag A B 2" gives "B 2", which Drag
		// splits again.
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # do nothing.
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		try
		{
			switch (words[0])
			{
				case "tap": Tap(Find(words[1])); break;
				case "hold": Expect(EventSystem.Hold(Find(words[1]), Number(words[2])), words[1]); break;
				case "drag": Drag(words[1], words[2]); break;
				case "type": Type(Find(words[1]), words.Length > 2 ? words[2] : ""); break;
				case "slide": Expect(EventSystem.Slide(Find(words[1]).GetComponent<Slider>(), Number(words[2])), words[1]); break;
				case "wait": Player.Run(Number(words[1])); break;
				case "show": Show(words.Length > 1 ? Find(words[1]).transform : null); break;
				case "mic": Microphone.Hear(words[1]); break;
				// Passes everything after "robot" on; Robot splits the third piece again.
				case "robot": Robot(words.Skip(1).ToArray()); break;
				case "quit": quit = true; break;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (CommandException e)
		{
			// Errors meant for the user; the line is abandoned and the next one runs.
			output.WriteLine(e.Message);
		}
		catch (IndexOutOfRangeException)
		{
			// Raised when a command reads words[1] or words[2] that the line did not give.
			output.WriteLine("missing argument: " + line);
		}
	}

	class CommandException : Exception
	{
		public CommandException(string message) : base(message) { }
	}

	static float Number(string text)
	{
		// Invariant culture so "0.5" parses the same on every system locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	void Expect(bool handled, string path)
	{
		// The EventSystem calls return false when no object handled the gesture.
		if (!handled)
			output.WriteLine("nothing answered on " + path);
	}

	// drag FROM TO [SECONDS]: the finger rests on TO for SECONDS before it lifts.
	void Drag(string from, string to)
	{
		float rest = 0f;
		// A trailing number on TO is the rest time: "B 1.5" gives rest 1.5 and to "B"; with no
		// number, rest stays 0 and to is unchanged.
		int space = to.LastIndexOf(' ');
		if (space > 0 && float.TryParse(to.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out rest))
			to = to.Substring(0, space);
		Expect(EventSystem.Drag(Find(from), Find(to), rest), from);
	}

	// A tap goes through the event system; objects of the account kit answer its OnClick message instead.
	void Tap(GameObject target)
	{
		if (EventSystem.Tap(target))
			return;
		// Only components on the target itself count (children are filtered out), and any instance
		// OnClick without parameters, public or not, qualifies.
		if (target.GetComponentsInChildren<MonoBehaviour>().Any(c => c.gameObject == target && c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null))
		{
			target.SendMessage("OnClick", null);
			Player.Frame();
		}
		else
			output.WriteLine("nothing answered on " + target.name);
	}

	// Types into an input field, or chooses the entry of a drop-down.
	void Type(GameObject target, string text)
	{
		var field = target.GetComponent<InputField>();
		var list = target.GetComponent<ListBox>();
		var popup = target.GetComponent<UIScrollablePopupList>();
		// What a handler of the edit throws is logged and the program goes on, as the engine does.
		try
		{
			if (field != null)
			{
				field.text = text;
				field.DeactivateInputField();
			}
			else if (list != null)
				list.SetValue(text);
			else if (popup != null)
			{
				// An unknown entry throws CommandException, which passes the catch filter below
				// and reaches Run, so the frame at the end is skipped.
				if (!popup.items.Contains(text))
					throw new CommandException("no entry " + text + " in " + target.name);
				popup.value = text;
				EventDelegate.Execute(popup.onChange);
			}
			else
				target.GetComponent<UIInput>().value = text;
		}
		catch (Exception e) when (!(e is CommandException))
		{
			Debug.LogException(e);
		}
		Player.Frame();
	}

	// Acts on the robot stand-in as a person holding the robot would.
	void Robot(string[] words)
	{
		// Rejoins and splits on every space, since the third word from Run may hold several.
		words = string.Join(" ", words).Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// With no arguments the act falls to the help text.
		string act = words.Length > 0 ? words[0] : "help";
		// Stays true for log and help, so only press, release and servo can print the failure
		// line.
		bool done = true;
		switch (act)
		{
			case "press": done = SimulatedRobot.PressButton(words[1]); break;
			case "release": done = SimulatedRobot.ReleaseButton(words[1]); break;
			// Servo number and position are read as floats and truncated: "2.7" gives 2.
			case "servo": done = SimulatedRobot.MoveServo((int)Number(words[1]), (int)Number(words[2])); break;
			case "log":
				output.WriteLine("connected: " + (SimulatedRobot.ConnectedRobot ?? "none"));
				foreach (var heard in SimulatedRobot.Received)
					output.WriteLine("  " + heard);
				break;
			default:
				output.WriteLine("robot press|release blue|red|green|yellow: a brain button\n" +
					"robot servo N POSITION: move servo N (1..) by hand to 24..232\n" +
					"robot log: the connected robot and the commands it received");
				break;
		}
		if (!done)
			output.WriteLine("robot: no robot connected, or no such button or servo");
		Player.Frame();
	}

	// PATH is a hierarchy path from a root object, as Transform.Find takes it, or a unique object name.
	public static GameObject Find(string path)
	{
		// Leading or trailing slashes are dropped, so "/Root/Child" works.
		path = path.Trim('/');
		var active = Player.Roots.Where(r => r.activeInHierarchy).ToList();
		int slash = path.IndexOf('/');
		// A slash after the first character selects the path form: the first segment names an
		// active root, the rest goes to Transform.Find.
		if (slash > 0)
		{
			var root = active.FirstOrDefault(r => r.name == path.Substring(0, slash));
			var found = root == null ? null : root.transform.Find(path.Substring(slash + 1));
			if (found == null || !found.gameObject.activeInHierarchy)
				throw new CommandException("not shown: " + path);
			return found.gameObject;
		}
		// NAME#N: the N-th of the shown objects with that name, in the order show lists them.
		int nth = 0, hash = path.LastIndexOf('#');
		// "Button#2" selects the second match; without a number nth stays 0.
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
			path = path.Substring(0, hash);
		// GetComponentsInChildren skips inactive objects and includes each root, in depth-first
		// order.
		var named = active.SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.name == path).ToList();
		if (named.Count == 0 || nth > named.Count)
			throw new CommandException("not shown: " + path);
		if (named.Count > 1 && nth == 0)
			throw new CommandException(named.Count + " objects are named " + path + "; give a path or " + path + "#N");
		// nth 0 with a single match gives index 0; "X#3" with three matches gives index 2.
		return named[Math.Max(nth, 1) - 1].gameObject;
	}

	// Prints the active hierarchy with the texts and values it shows: the screen.
	public void Show(Transform from)
	{
		// Without a starting transform, every root active by itself is printed.
		var roots = from != null ? new[] { from } : Player.Roots.Where(r => r.activeSelf).Select(r => r.transform).ToArray();
		var text = new StringBuilder();
		foreach (var root in roots)
			Show(root, 0, text);
		output.Write(text.ToString());
	}

	static void Show(Transform t, int depth, StringBuilder text)
	{
		// Two spaces of indent per level; children inactive by themselves are skipped with their
		// subtrees.
		text.Append(' ', depth * 2).Append(t.name).Append(Values(t.gameObject)).Append('\n');
		for (int i = 0; i < t.childCount; i++)
		{
			if (t.GetChild(i).gameObject.activeSelf)
				Show(t.GetChild(i), depth + 1, text);
		}
	}

	static string Values(GameObject go)
	{
		var parts = new List<string>();
		var label = go.GetComponent<Text>();
		if (label != null && !string.IsNullOrEmpty(label.text)) parts.Add("\"" + label.text + "\"");
		var ngui = go.GetComponent<UILabel>();
		if (ngui != null && !string.IsNullOrEmpty(ngui.text)) parts.Add("\"" + ngui.text + "\"");
		var input = go.GetComponent<InputField>();
		if (input != null) parts.Add("input \"" + input.text + "\"");
		var nguiInput = go.GetComponent<UIInput>();
		if (nguiInput != null) parts.Add("input \"" + nguiInput.value + "\"");
		var list = go.GetComponent<ListBox>();
		if (list != null) parts.Add("list [" + string.Join(", ", list.optionStrings) + "]" + (list.valueString != null ? " \"" + list.valueString + "\"" : ""));
		var popup = go.GetComponent<UIScrollablePopupList>();
		if (popup != null) parts.Add("choice \"" + popup.value + "\"");
		var slider = go.GetComponent<Slider>();
		if (slider != null) parts.Add("slider " + slider.value.ToString(CultureInfo.InvariantCulture));
		var toggle = go.GetComponent<Toggle>();
		if (toggle != null) parts.Add(toggle.isOn ? "on" : "off");
		var check = go.GetComponent<UIToggle>();
		if (check != null) parts.Add(check.value ? "on" : "off");
		var selectable = go.GetComponent<Selectable>();
		if (selectable != null && !selectable.IsInteractable()) parts.Add("disabled");
		// Parts are joined by two spaces; an object with none prints only its name.
		return parts.Count == 0 ? "" : "  " + string.Join("  ", parts);
	}
}
