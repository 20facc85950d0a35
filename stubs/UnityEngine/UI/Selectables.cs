// Stand-in for the engine's UI controls: Selectable (+Transition, SpriteState), Button, Toggle, Slider,
// Scrollbar and InputField. They keep the engine's rules for interactability, values and events; drawing
// their states (tints, sprites, carets) is a renderer's and is not done.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite pressedSprite { get; }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition
		{
			None
		}

		[SerializeField] private Transition m_Transition;
		[SerializeField] private SpriteState m_SpriteState;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Graphic m_TargetGraphic;

		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value; }
		}

		public SpriteState spriteState
		{
			get { return m_SpriteState; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
		}

		protected override void Awake()
		{
			if (m_TargetGraphic == null)
				m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		}

		// Interactable unless switched off here or by a canvas group above, up to the first group that
		// ignores its parents.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group == null)
					continue;
				if (group.enabled && !group.interactable)
					return false;
				if (group.ignoreParentGroups)
					break;
			}
			return true;
		}

		// Selection only moves the highlight, which nothing here draws.
		public virtual void Select()
		{
		}

		// A press, release, enter or exit only changes the drawn state; handling them keeps them from
		// reaching the parents, as in the engine.
		void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
		{
		}

		void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
		{
		}

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
		{
		}

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
		{
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[SerializeField] private bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set { m_IsOn = value; }
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class Slider : Selectable, IPointerDownHandler, IDragHandler
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] private float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set { SetAndRevalidate(ref m_MinValue, value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { SetAndRevalidate(ref m_MaxValue, value); }
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set { SetAndRevalidate(ref m_WholeNumbers, value); }
		}

		public float value
		{
			get { return m_WholeNumbers ? Mathf.RoundToInt(m_Value) : m_Value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		// For the range and rounding settings: a change puts the value through Set again.
		private void SetAndRevalidate<T>(ref T field, T newValue)
		{
			if (EqualityComparer<T>.Default.Equals(field, newValue))
				return;
			field = newValue;
			Set(m_Value);
		}

		// Clamped to the range, rounded when whole numbers; onValueChanged fires only on a change.
		private void Set(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers)
				newValue = Mathf.RoundToInt(newValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			m_OnValueChanged.Invoke(newValue);
		}

		// A finger on the slider sets the value from where it is along the slider's rect, left to right.
		private void UpdateDrag(PointerEventData eventData)
		{
			RectTransform rect = transform as RectTransform;
			if (!IsActive() || !IsInteractable() || rect == null)
				return;
			Vector3[] corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			float left = Mathf.Min(corners[0].x, corners[2].x);
			float width = Mathf.Abs(corners[2].x - corners[0].x);
			if (width <= 0f)
				return;
			value = Mathf.Lerp(m_MinValue, m_MaxValue, (eventData.position.x - left) / width);
		}

		void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
		{
			UpdateDrag(eventData);
		}

		void IDragHandler.OnDrag(PointerEventData eventData)
		{
			UpdateDrag(eventData);
		}
	}

	public class Scrollbar : Selectable
	{
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
		[NonSerialized] private OnValidateInput m_OnValidateInput;

		// As in the engine, a new text goes through onValidateInput character by character when one is set.
		public string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == value)
					return;
				if (value == null)
					value = string.Empty;
				if (m_OnValidateInput != null)
				{
					m_Text = string.Empty;
					foreach (char c in value)
					{
						char accepted = m_OnValidateInput(m_Text, m_Text.Length, c);
						if (accepted != 0)
							m_Text += accepted;
					}
				}
				else
				{
					m_Text = value;
				}
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
		}

		// Ends the edit (the keyboard closes): onEndEdit is raised with the text. The start's `type` ends each edit.
		public void DeactivateInputField()
		{
			m_OnEndEdit.Invoke(m_Text);
		}

		// The older name of onValueChanged: the same event.
		public OnChangeEvent onValueChange
		{
			get { return m_OnValueChanged; }
		}

		public OnValidateInput onValidateInput
		{
			get { return m_OnValidateInput; }
			set { m_OnValidateInput = value; }
		}

		// Focuses the field for the keyboard; nothing types here, so this changes nothing held here.
		public void ActivateInputField()
		{
		}
	}
}
