// Stand-in for the engine's UnityEngine.EventSystems: UIBehaviour, the pointer events and their handler
// interfaces, EventTrigger, and EventSystem with the input dispatch the start program drives. Tap, Hold, Drag
// and Slide act as the engine's touch input module does for one finger on the given object: each event goes to
// the first object up the hierarchy (from the one under the finger) with an active, enabled component that
// handles it, and Input's mouse and touch state follow the finger across the frames it spans. A touched
// object with a collider also gets OnMouseDown, as the engine sends it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		internal bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class BaseEventData
	{
		internal BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		internal GameObject pointerPress;
		internal bool dragging;
		internal Camera camera;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; internal set; }

		public GameObject pointerEnter { get; internal set; }

		public GameObject pointerDrag { get; internal set; }

		public Camera pressEventCamera
		{
			get { return camera; }
		}
	}

	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface IDropHandler
	{
		void OnDrop(PointerEventData eventData);
	}

	// The engine's values; only the events the dispatch sends.
	public enum EventTriggerType
	{
		PointerEnter = 0,
		PointerExit = 1,
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4,
		Drag = 5,
		Drop = 6,
		BeginDrag = 13,
		EndDrag = 14
	}

	// Handles every pointer event and calls the entries registered for its type.
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
		IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] private List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get { return m_Delegates ?? (m_Delegates = new List<Entry>()); }
		}

		private void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
					entry.callback.Invoke(eventData);
			}
		}

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		void IPointerExitHandler.OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
		void IPointerDownHandler.OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		void IPointerUpHandler.OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		void IPointerClickHandler.OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		void IDragHandler.OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		void IEndDragHandler.OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
		void IDropHandler.OnDrop(PointerEventData eventData) { Execute(EventTriggerType.Drop, eventData); }
	}

	public class EventSystem : UIBehaviour
	{
		// Frames a Drag spends moving from one object to the other.
		private const int DragSteps = 5;

		// Touches the object for one frame and lifts: pointer down, then up and click. True when a click
		// handler got the click or the object has a collider (below). False, doing nothing, when the object
		// is not active in the hierarchy or a raycast filter on it or a parent turns the touch away.
		public static bool Tap(GameObject target)
		{
			return Hold(target, 0f);
		}

		// As Tap, with the finger held still for the given simulated seconds between down and up.
		public static bool Hold(GameObject target, float seconds)
		{
			if (!IsHit(target))
				return false;
			PointerEventData data = Press(target);
			Player.Frame();
			if (seconds > 0f)
				Player.Run(seconds);
			bool clicked = Release(data);
			Player.Frame();
			return clicked || Physical(target);
		}

		// Touches 'from', rests a frame, moves over a few frames to 'to', rests there for the seconds given and
		// lifts there: down, begin drag, drag, drop (on the first drop handler up from 'to'), end drag. True when
		// a drop handler got the drop, an end-drag handler the drag's end, or 'from' has a collider.
		public static bool Drag(GameObject from, GameObject to, float rest = 0f)
		{
			if (!IsHit(from) || to == null || !to.activeInHierarchy)
				return false;
			Vector2 start = ScreenPoint(from);
			Vector2 end = ScreenPoint(to);
			PointerEventData data = Press(from);
			Player.Frame();
			// The finger rests a frame where it pressed before it moves, as a person's does.
			Player.Frame();
			for (int i = 1; i <= DragSteps; i++)
			{
				Move(data, i == DragSteps ? to : from, Vector2.Lerp(start, end, (float)i / DragSteps));
				Player.Frame();
			}
			if (rest > 0f)
				Player.Run(rest);
			bool dropped = Release(data);
			Player.Frame();
			return dropped || Physical(from);
		}

		// A finger put on the slider where the value lies (past an end for a value out of its range), so
		// the slider takes the value there, and lifted. True when a handler took the touch.
		public static bool Slide(Slider slider, float value)
		{
			if (!IsHit(slider.gameObject))
				return false;
			Vector3[] corners = new Vector3[4];
			((RectTransform)slider.transform).GetWorldCorners(corners);
			float along = (value - slider.minValue) / (slider.maxValue - slider.minValue);
			PointerEventData data = Press(slider.gameObject, new Vector2(corners[0].x + along * (corners[2].x - corners[0].x), (corners[0].y + corners[2].y) / 2f));
			// The point stands for the value itself, without the rounding of a point's arithmetic.
			if (slider.IsInteractable())
				slider.value = value;
			Player.Frame();
			bool handled = data.pointerPress != null;
			Release(data);
			Player.Frame();
			return handled;
		}

		private static PointerEventData Press(GameObject target, Vector2? at = null)
		{
			Vector2 point = at ?? ScreenPoint(target);
			Input.Press(point);
			PointerEventData data = new PointerEventData(null);
			data.position = point;
			data.camera = EventCamera(target);
			PointerEnterAndExit(data, target);
			GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
			if (pressed == null)
				pressed = GetEventHandler<IPointerClickHandler>(target);
			data.pointerPress = pressed;
			data.pointerDrag = GetEventHandler<IDragHandler>(target);
			if (target.GetComponent<Collider>() != null)
				target.Message("OnMouseDown", null, false);
			return data;
		}

		// One frame's move of the finger; the first move begins the drag (the engine's threshold is
		// taken as passed, since objects built in code may share a screen point), and a press that is
		// not the dragged object's is released and can no longer click.
		private static void Move(PointerEventData data, GameObject over, Vector2 point)
		{
			data.position = point;
			Input.Move(point);
			PointerEnterAndExit(data, over);
			if (data.pointerDrag == null)
				return;
			if (!data.dragging)
			{
				Execute<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag(d));
				data.dragging = true;
			}
			if (data.pointerPress != data.pointerDrag)
			{
				Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
				data.pointerPress = null;
			}
			Execute<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag(d));
		}

		private static bool Release(PointerEventData data)
		{
			GameObject over = data.pointerEnter != null && data.pointerEnter.activeInHierarchy ? data.pointerEnter : null;
			Input.Release(data.position);
			bool handled = false;
			Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
			GameObject clickHandler = GetEventHandler<IPointerClickHandler>(over);
			if (data.pointerPress != null && data.pointerPress == clickHandler)
				handled = Execute<IPointerClickHandler>(data.pointerPress, data, (h, d) => h.OnPointerClick(d));
			else if (data.pointerDrag != null && data.dragging)
				handled = ExecuteHierarchy<IDropHandler>(over, data, (h, d) => h.OnDrop(d)) != null;
			data.pointerPress = null;
			if (data.pointerDrag != null && data.dragging)
				handled |= Execute<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag(d));
			data.dragging = false;
			data.pointerDrag = null;
			// A lifted finger leaves what it was over, as the engine simulates on touch devices.
			ExecuteHierarchy<IPointerExitHandler>(data.pointerEnter, data, (h, d) => h.OnPointerExit(d));
			data.pointerEnter = null;
			return handled;
		}

		// A touched object with a collider answers through the app's own raycasts (OnMouseDown, or a
		// Collider.Raycast it polls in Update), which the dispatch does not see; it counts as answered.
		private static bool Physical(GameObject target)
		{
			return target.GetComponent<Collider>() != null;
		}

		// Exit for the old object and its parents, enter for the new one and its parents, up to the
		// parent they share.
		private static void PointerEnterAndExit(PointerEventData data, GameObject enter)
		{
			if (data.pointerEnter == enter)
				return;
			Transform common = null;
			for (Transform t = enter != null ? enter.transform : null; t != null && common == null; t = t.parent)
			{
				for (Transform u = data.pointerEnter != null ? data.pointerEnter.transform : null; u != null; u = u.parent)
				{
					if (u == t)
					{
						common = t;
						break;
					}
				}
			}
			for (Transform t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null && t != common; t = t.parent)
				Execute<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit(d));
			data.pointerEnter = enter;
			for (Transform t = enter != null ? enter.transform : null; t != null && t != common; t = t.parent)
				Execute<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter(d));
		}

		// A UI object is seen by no camera (its world x,y is its screen point); another object, and a UI
		// object placed in one (as on a world-space canvas), by the main camera.
		private static Camera EventCamera(GameObject target)
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				if (!(t is RectTransform))
					return Camera.main;
			}
			return null;
		}

		private static Vector2 ScreenPoint(GameObject target)
		{
			Vector3 position = target.transform.position;
			Camera camera = EventCamera(target);
			if (camera != null)
				position = camera.WorldToScreenPoint(position);
			return new Vector2(position.x, position.y);
		}

		private static bool IsHit(GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
				return false;
			Vector2 point = ScreenPoint(target);
			Camera camera = EventCamera(target);
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				foreach (ICanvasRaycastFilter filter in Handlers<ICanvasRaycastFilter>(t.gameObject))
				{
					if (!filter.IsRaycastLocationValid(point, camera))
						return false;
				}
			}
			return true;
		}

		// The active, enabled components on the object (not its children) that implement T.
		private static List<T> Handlers<T>(GameObject go) where T : class
		{
			List<T> handlers = new List<T>();
			if (go == null)
				return handlers;
			foreach (Component component in go.m_Components.ToArray())
			{
				if (!(component is T))
					continue;
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null ? behaviour.isActiveAndEnabled : go.activeInHierarchy)
					handlers.Add(component as T);
			}
			return handlers;
		}

		private static bool Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> functor) where T : class
		{
			List<T> handlers = Handlers<T>(go);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, data);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		private static GameObject ExecuteHierarchy<T>(GameObject root, PointerEventData data, Action<T, PointerEventData> functor) where T : class
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (Execute(t.gameObject, data, functor))
					return t.gameObject;
			}
			return null;
		}

		private static GameObject GetEventHandler<T>(GameObject root) where T : class
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
					return t.gameObject;
			}
			return null;
		}
	}
}
