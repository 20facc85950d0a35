// Stand-in for the engine's Input, Touch, TouchPhase and KeyCode: one finger, which the input dispatch
// (EventSystem.Tap/Hold/Drag) puts down, moves and lifts. The mouse follows the finger, as the engine
// reports a single touch as mouse button 0. No keyboard: keys are never down.
using System;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	// The engine's values for the keys the app names.
	public enum KeyCode
	{
		LeftBracket = 91,
		RightBracket = 93,
		B = 98,
		L = 108,
		S = 115
	}

	public struct Touch
	{
		internal Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			this.position = position;
			this.deltaPosition = deltaPosition;
			this.phase = phase;
		}

		public int fingerId
		{
			get { return 0; }
		}

		public Vector2 position { get; }

		public Vector2 deltaPosition { get; }

		public TouchPhase phase { get; }
	}

	public static class Input
	{
		private static Vector2 s_Position;
		private static bool s_Held;
		private static bool s_Down;
		private static bool s_Up;
		private static Touch s_Touch;
		private static int s_TouchCount;

		public static Vector3 mousePosition
		{
			get { return new Vector3(s_Position.x, s_Position.y, 0f); }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_Held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_Down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_Up;
		}

		public static int touchCount
		{
			get { return s_TouchCount; }
		}

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_TouchCount)
				throw new ArgumentException("Index out of bounds.");
			return s_Touch;
		}

		public static bool GetKey(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static DeviceOrientation deviceOrientation
		{
			get { return DeviceOrientation.Portrait; }
		}

		internal static void Press(Vector2 position)
		{
			s_Position = position;
			s_Held = s_Down = true;
			s_Touch = new Touch(position, Vector2.zero, TouchPhase.Began);
			s_TouchCount = 1;
		}

		internal static void Move(Vector2 position)
		{
			s_Touch = new Touch(position, position - s_Position, TouchPhase.Moved);
			s_Position = position;
		}

		internal static void Release(Vector2 position)
		{
			s_Touch = new Touch(position, position - s_Position, TouchPhase.Ended);
			s_Position = position;
			s_Held = false;
			s_Up = true;
		}

		// Called by Player.Frame at the end of each frame: down and up last one frame, a lifted finger
		// is gone, a finger that moved is still until it moves again.
		internal static void NextFrame()
		{
			s_Down = false;
			if (s_Up)
			{
				s_Up = false;
				s_TouchCount = 0;
			}
			else if (s_TouchCount > 0)
			{
				s_Touch = new Touch(s_Touch.position, Vector2.zero, TouchPhase.Stationary);
			}
		}
	}
}
