// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUIStyle, GUISkin), GUIText,
// Font, TextAnchor and RectOffset. Nothing is drawn or laid out and no immediate-mode control is ever pressed,
// so buttons answer false and sliders keep their value; styles hold their values, offsets are not kept.
using System.Collections.Generic;

namespace UnityEngine
{
	// The engine's values for the anchors the app names.
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		MiddleCenter = 4
	}

	public class RectOffset
	{
		public RectOffset(int left, int right, int top, int bottom)
		{
		}
	}

	public class Font : Object
	{
	}

	public class GUIText : Behaviour
	{
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
	}

	public class GUISkin : Object
	{
		private readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style;
			if (!m_Styles.TryGetValue(styleName, out style))
				m_Styles[styleName] = style = new GUIStyle();
			return style;
		}
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		private static GUISkin s_Skin;

		public static GUISkin skin
		{
			get { return s_Skin ?? (s_Skin = new GUISkin()); }
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}
	}
}
