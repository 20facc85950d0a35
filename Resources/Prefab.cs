// Helpers for the prefab builders under Resources/: a child UI object with components, a (private)
// serialized field set by name, a button, an event trigger entry and a text, as the engine's prefab
// files would hold them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Prefab
{
	// A UI object (RectTransform) with the given components, under the parent when there is one.
	public static GameObject Add(GameObject parent, string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	public static T Add<T>(GameObject parent, string name, params Type[] more) where T : Component
	{
		var go = Add(parent, name, more);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// Sets a field the prefab file would hold, private ones included.
	public static void Set(object target, string field, object value)
	{
		FieldInfo info = null;
		for (var type = target.GetType(); info == null && type != null; type = type.BaseType)
			info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		info.SetValue(target, value);
	}

	// A button calling target.method on click (a persistent listener, copied with the prefab).
	public static Button Button(GameObject parent, string name, UnityEngine.Object target = null, string method = null)
	{
		var button = Add<Button>(parent, name, typeof(Image));
		// Its picture is its target graphic, as the editor sets it when the button is added.
		Set(button, "m_TargetGraphic", button.GetComponent<Image>());
		if (target != null)
			button.onClick.AddPersistentListener(target, method);
		return button;
	}

	// An event trigger entry calling target.method for the pointer event, with a fixed argument when one
	// is given (persistent, copied with the prefab).
	public static void Trigger(GameObject go, EventTriggerType type, UnityEngine.Object target, string method, params object[] argument)
	{
		var entry = new EventTrigger.Entry { eventID = type };
		if (argument.Length > 0)
			entry.callback.AddPersistentListener(target, method, argument[0]);
		else
			entry.callback.AddPersistentListener(target, method);
		(go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entry);
	}

	// The alert the code copies for each message (AlertDialog.ShowMessage). It locks the page under it
	// (parentCanvas) and stays usable itself.
	public static AlertDialog Alert(GameObject parent)
	{
		var alert = Add<AlertDialog>(parent, "AlertDialog", typeof(CanvasGroup));
		alert.GetComponent<CanvasGroup>().ignoreParentGroups = true;
		alert.label = Add<Text>(alert.gameObject, "Message");
		alert.okay = Button(alert.gameObject, "AlertOK");
		Text(alert.okay.gameObject, "Text", "OK");
		alert.cancel = Button(alert.gameObject, "AlertCancel");
		Text(alert.cancel.gameObject, "Text", "Cancel");
		alert.gameObject.SetActive(false);
		return alert;
	}

	// A 3D object (a plain Transform, no rect: the main camera sees it) at a place in its parent.
	public static GameObject Part(GameObject parent, string name, Vector3 place)
	{
		var part = new GameObject(name);
		if (parent != null)
			part.transform.SetParent(parent.transform, false);
		part.transform.localPosition = place;
		return part;
	}

	public static Text Text(GameObject parent, string name, string text = "")
	{
		var label = Add<Text>(parent, name);
		label.text = text;
		return label;
	}
}
