// Builds the objects of the block editor's scene (VSL), a scene of its own that the start opens with
// "--scene VSL": the manager "vslMng" with its work area, a prototype block of each kind (blocks are
// copies of them), the properties panel, the file dialog, the start and stop buttons, and the robot
// link, which connects the first robot found. Blocks are world objects seen by the main camera, which
// the editor hit-tests with its own raycasts; the panel's fields and the file dialog are UI objects.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Belrevel.FileSystem;
using Belrevel.FileSystem.UI;
using static Prefab;

public static class VslScene
{
	static VSLManager vsl;

	// Blocks stack 50 units apart, a loop moving the block after it down as much for each inner block;
	// a loop's inner chain is indented 40 units. A drop snaps to a point within 30 units across and 40
	// up or down, so each point is only near its own.
	const float Step = 50f;

	public static void Build()
	{
		Player.BeginLoad();
		var camera = Add<Camera>(null, "Main Camera");
		camera.tag = "MainCamera";
		// The camera looks above the work area, so the screen's own buttons (the file buttons) lie over no block.
		camera.transform.position = new Vector3(0f, 1700f, -10f);
		Add(null, "EventSystem", typeof(EventSystem));
		var ble = Add<BluetoothLE>(null, "BluetoothLE");
		var control = Add<ScriptControl>(ble.gameObject, "ScriptControl");
		control.BLE = ble;

		// The work area, where new blocks are dropped; the palette of prototypes lies to its left.
		vsl = Solid(null, "vslMng", new Vector3(0f, 600f, 0f), new Vector3(2000f, 2000f, 0.1f)).AddComponent<VSLManager>();
		Set(vsl, "controlScript", control);
		Set(vsl, "mainCam", camera);
		var palette = new GameObject("Blocks");
		// Each prototype: the manager's field, its name, its parts (the first shows the block's label).
		var prototypes = new (string field, string name, Type[] parts, string label)[]
		{
			("startPrototype", "StartPoint", new[] { typeof(StartPoint) }, "textGui"),
			("actionPrototype", "ActionObj", new[] { typeof(ActionObj) }, "actionText"),
			("waitPrototype", "WaitObj", new[] { typeof(WaitObj) }, "textBox"),
			("loopPrototype", "LoopObj", new[] { typeof(LoopObj) }, "textBox"),
			("ifElsePrototype", "IfElseObj", new[] { typeof(IfElseObj), typeof(LoopObj) }, "textBox"),
			("elsePrototype", "ElseObj", new[] { typeof(IfElseObj), typeof(ElseObj), typeof(LoopObj) }, "textBox"),
			("debugPrototype", "DebugObj", new[] { typeof(DebugObj) }, "debugText"),
			("varPrototype", "VariableObj", new[] { typeof(VariableObj) }, "textBox"),
		};
		for (int i = 0; i < prototypes.Length; i++)
		{
			var (field, name, parts, label) = prototypes[i];
			var block = Solid(palette, name, new Vector3(-400f, 600f - Step * i, 0f), new Vector3(60f, 30f, 1f)).AddComponent<VSLObject>();
			block.vslMng = vsl;
			Set(block, "nextPointObj", Solid(block.gameObject, "NextPoint", new Vector3(0f, -Step, 0f)));
			Set(block, "prevPointObj", Solid(block.gameObject, "PrevPoint", new Vector3(0f, Step, 0f)));
			var main = block.gameObject.AddComponent(parts[0]);
			for (int j = 1; j < parts.Length; j++)
				block.gameObject.AddComponent(parts[j]);
			Set(main, label, Text(block.gameObject, "Label"));
			var loop = block.GetComponent<LoopObj>();
			if (loop != null)
			{
				Set(loop, "listAttachObj", Solid(block.gameObject, "Inside", new Vector3(40f, -Step, 0f)));
				Set(loop, "nextPointIncrement", -Step);
			}
			Set(vsl, field, block);
		}
		// An action block starts with three numeric arguments, so the panel offers them.
		Set(palette.transform.Find("ActionObj").GetComponent<ActionObj>(), "parameters", new float[3]);
		var ui = Add(null, "UI", typeof(Canvas));
		Set(vsl, "debugText", Text(ui, "DebugText"));
		Properties();
		Files(ui);

		var start = Solid(null, "StartButton", new Vector3(-400f, 150f, 0f), new Vector3(60f, 30f, 1f)).AddComponent<StartActionButton>();
		Set(start, "targetObject", vsl);
		start.targetLabel = "Start";
		Set(Solid(null, "StopButton", new Vector3(-400f, 100f, 0f), new Vector3(60f, 30f, 1f)).AddComponent<StopActionButton>(), "targetObject", vsl);
		Player.EndLoad();
		// The robot link connects the first robot it finds.
		ble.deviceFoundCallback = names => ble.Connect(0);
		ble.Scan();
		Player.Frame();
	}

	// The properties panel: a world object (the editor places it beside the selected block) with a
	// label and a field for each of four lines, the button that keeps what was typed, and a close button.
	static void Properties()
	{
		var panel = Solid(null, "Properties", Vector3.zero, new Vector3(20f, 10f, 1f));
		Set(vsl, "UserPropertiesRoot", panel);
		Set(vsl, "PropertiesCloseButton", Solid(panel, "PropertiesClose", new Vector3(30f, 0f, 0f), new Vector3(10f, 10f, 1f)));
		for (int i = 1; i <= 4; i++)
		{
			Set(vsl, "field" + i + "Label", Text(panel, "Field" + i + "Label"));
			Set(vsl, "field" + i + "Data", Add<InputField>(panel, "Field" + i + "Data"));
		}
		Button(panel, "SaveFields", vsl, "SaveEditFields");
		panel.SetActive(false);
	}

	// The file buttons and the file dialog: its list of files, the name field (save) and the new-name
	// field (rename), each joined to the dialog at the end of its edit, and the confirm dialog.
	static void Files(GameObject ui)
	{
		Button(ui, "SaveFile", vsl, "SaveAllData");
		Button(ui, "LoadFile", vsl, "LoadAllData");
		Button(ui, "RenameFile", vsl, "RenameFile");
		Button(ui, "DeleteFile", vsl, "DeleteFile");
		var dialog = Add<FileSystemDialog>(ui, "FileDialog", typeof(FileSystemComponent));
		var go = dialog.gameObject;
		dialog.FSComponent = go.GetComponent<FileSystemComponent>();
		dialog.titleText = Text(go, "Title");
		dialog.listBox = Add<ListBox>(go, "FileList");
		dialog.inputField = Add<InputField>(go, "FileName");
		dialog.inputField.onEndEdit.AddPersistentListener(dialog, "OnFileSelected");
		dialog.inputFieldAux = Add<InputField>(go, "NewName");
		dialog.inputFieldAux.onEndEdit.AddPersistentListener(dialog, "OnRenameEditEnd");
		dialog.confirmDialog = Add(go, "Confirm");
		dialog.confirmDialogText = Text(dialog.confirmDialog, "ConfirmText");
		Button(dialog.confirmDialog, "ConfirmOK", dialog, "OnConfirmOK");
		Button(dialog.confirmDialog, "ConfirmCancel", dialog, "OnConfirmQuit");
		Set(vsl, "fsDialog", dialog);
		go.SetActive(false);
	}

	// A world object (plain Transform) at a position relative to its parent, with a box collider when it has a size.
	static GameObject Solid(GameObject parent, string name, Vector3 position, Vector3? size = null)
	{
		var go = Part(parent, name, position);
		if (size != null)
			go.AddComponent<BoxCollider>().size = size.Value;
		return go;
	}
}
