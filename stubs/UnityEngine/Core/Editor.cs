// Stand-in for the engine's editor API (UnityEditor): inspector classes compile but are never shown,
// as in a player build.
using System;
using UnityEngine;

namespace UnityEditor
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CustomEditor : Attribute
	{
		public CustomEditor(Type inspectedType)
		{
		}
	}

	public class Editor : UnityEngine.Object
	{
		public UnityEngine.Object target
		{
			get { return null; }
		}

		public virtual void OnInspectorGUI()
		{
		}

		public bool DrawDefaultInspector()
		{
			return false;
		}
	}

	public static class EditorGUILayout
	{
		public static Rect BeginVertical(params GUILayoutOption[] options)
		{
			return new Rect();
		}

		public static void EndVertical()
		{
		}
	}
}
