// Stand-in for the engine's UI graphics and layout: Graphic, Image, RawImage, Text, Mask, LayoutGroup,
// GridLayoutGroup and ScrollRect. Graphics and layout groups hold their values (drawing and laying out
// are a renderer's); a ScrollRect moves its content when dragged and reports and sets its vertical
// scroll position from the content's and its own world rectangles.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		private static Material s_DefaultMaterial;
		private static Texture2D s_WhiteTexture;

		[SerializeField] private Material m_Material;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;

		internal static Texture2D WhiteTexture
		{
			get { return s_WhiteTexture ?? (s_WhiteTexture = new Texture2D(4, 4, Color.white)); }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		// The material set on it, else the shared default UI material.
		public virtual Material material
		{
			get
			{
				if (m_Material != null)
					return m_Material;
				return s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default")));
			}
		}

		public virtual Texture mainTexture
		{
			get { return WhiteTexture; }
		}

		public virtual void SetNativeSize()
		{
		}
	}

	public class Image : Graphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private bool m_PreserveAspect;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { m_PreserveAspect = value; }
		}

		public override Texture mainTexture
		{
			get
			{
				if (m_Sprite != null)
					return m_Sprite.texture;
				if (material.mainTexture != null)
					return material.mainTexture;
				return WhiteTexture;
			}
		}

		// The pictures here are placeholders with no size of their own, so the rect keeps its size.
		public override void SetNativeSize()
		{
		}
	}

	public class RawImage : Graphic
	{
		[SerializeField] private Texture m_Texture;

		/// <summary>
		/// This is read-only in this stub; Unity's RawImage.texture can also be set.
		/// </summary>
		public Texture texture
		{
			get { return m_Texture; }
		}
	}

	public class Text : Graphic
	{
		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private Font m_Font;
		[SerializeField] private TextAnchor m_Alignment;
		[SerializeField] private bool m_BestFit;
		[SerializeField] private int m_MinSize = 10;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public bool resizeTextForBestFit
		{
			get { return m_BestFit; }
			set { m_BestFit = value; }
		}

		public int resizeTextMinSize
		{
			get { return m_MinSize; }
			set { m_MinSize = value; }
		}
	}

	public class Mask : UIBehaviour
	{
		[SerializeField] private bool m_ShowMaskGraphic = true;

		public bool showMaskGraphic
		{
			get { return m_ShowMaskGraphic; }
			set { m_ShowMaskGraphic = value; }
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] private RectOffset m_Padding = new RectOffset(0, 0, 0, 0);
		[SerializeField] private TextAnchor m_ChildAlignment;

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public TextAnchor childAlignment
		{
			get { return m_ChildAlignment; }
			set { m_ChildAlignment = value; }
		}
	}

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] private Vector2 m_Spacing;
		[SerializeField] private int m_ConstraintCount = 2;

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		/// <summary>
		/// This is read-only here, as is constraintCount; Unity's GridLayoutGroup lets both be set.
		/// </summary>
		public Vector2 spacing
		{
			get { return m_Spacing; }
		}

		public int constraintCount
		{
			get { return m_ConstraintCount; }
		}
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] private RectTransform m_Content;
		[NonSerialized] private bool m_Dragging;
		[NonSerialized] private Vector2 m_PointerStart;
		[NonSerialized] private Vector3 m_ContentStart;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		// 0 at the bottom of the content, 1 at its top, as the engine reckons it with this object as
		// the viewport.
		public float verticalNormalizedPosition
		{
			get
			{
				float viewMin, viewSize, contentMin, contentSize;
				if (!Bounds(out viewMin, out viewSize, out contentMin, out contentSize))
					return 0f;
				if (contentSize <= viewSize)
					return viewMin > contentMin ? 1f : 0f;
				return (viewMin - contentMin) / (contentSize - viewSize);
			}
			set
			{
				float viewMin, viewSize, contentMin, contentSize;
				if (!Bounds(out viewMin, out viewSize, out contentMin, out contentSize))
					return;
				float newMin = viewMin - value * (contentSize - viewSize);
				Vector3 position = m_Content.position;
				position.y += newMin - contentMin;
				m_Content.position = position;
			}
		}

		private bool Bounds(out float viewMin, out float viewSize, out float contentMin, out float contentSize)
		{
			viewMin = viewSize = contentMin = contentSize = 0f;
			RectTransform view = transform as RectTransform;
			if (view == null || m_Content == null)
				return false;
			VerticalExtent(view, out viewMin, out viewSize);
			VerticalExtent(m_Content, out contentMin, out contentSize);
			return true;
		}

		/// <summary>
		/// This measures in world y, whereas Unity measures the content's bounds in the viewport's
		/// local space, so under a rotated view the results differ from the engine's.
		/// </summary>
		private static void VerticalExtent(RectTransform rect, out float min, out float size)
		{
			Vector3[] corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			min = Mathf.Min(Mathf.Min(corners[0].y, corners[1].y), Mathf.Min(corners[2].y, corners[3].y));
			float max = Mathf.Max(Mathf.Max(corners[0].y, corners[1].y), Mathf.Max(corners[2].y, corners[3].y));
			size = max - min;
		}

		void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
		{
			// Unity's ScrollRect ignores drags by any button but the left; this stub checks no
			// button.
			if (!IsActive() || m_Content == null)
				return;
			m_Dragging = true;
			m_PointerStart = eventData.position;
			m_ContentStart = m_Content.position;
		}

		// The content follows the finger.
		void IDragHandler.OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive() || m_Content == null)
				return;
			// Unlike Unity's ScrollRect, the move ignores which axes may scroll and has no elastic
			// edges, clamped edges or inertia. It also adds the screen pointer delta to the world
			// position without converting it.
			Vector2 moved = eventData.position - m_PointerStart;
			m_Content.position = m_ContentStart + new Vector3(moved.x, moved.y, 0f);
		}

		void IEndDragHandler.OnEndDrag(PointerEventData eventData)
		{
			m_Dragging = false;
		}
	}
}
