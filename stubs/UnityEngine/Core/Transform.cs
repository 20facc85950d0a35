// Stand-in for the engine's Transform, RectTransform and RectTransformUtility: parent and ordered children,
// sibling index, Find by path, local and world position/rotation/scale composed down the hierarchy.
// RectTransform is a plain model: anchoredPosition is the local x,y, sizeDelta is the size, rect is
// centred on the pivot; no anchor layout. A screen point is a world x,y (screen-space UI).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		internal Rot m_LocalRotation = Rot.Identity;
		internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		internal virtual void CopyTo(Transform t)
		{
			t.m_LocalPosition = m_LocalPosition;
			t.m_LocalRotation = m_LocalRotation;
			t.m_LocalScale = m_LocalScale;
		}

		// ---- Hierarchy ----

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_Parent))
			{
				return;
			}
			for (Transform t = parent; t != null; t = t.m_Parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot make " + name + " a child of itself or of its children.");
					return;
				}
			}
			Vector3 pos = position, scale = LossyScale();
			Rot rot = WorldRot();
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			else
			{
				Player.s_Roots.Remove(m_GameObject);
			}
			m_Parent = parent;
			if (parent != null)
			{
				parent.m_Children.Add(this);
			}
			else if (m_GameObject.m_Scene)
			{
				Player.s_Roots.Add(m_GameObject);
			}
			if (worldPositionStays)
			{
				SetWorldRot(rot);
				Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.LossyScale();
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				position = pos;
			}
			m_GameObject.Refresh();
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here; Unity
			// throws a UnityException.
			return m_Children[index];
		}

		public int GetSiblingIndex()
		{
			return Math.Max(0, m_Parent != null ? m_Parent.m_Children.IndexOf(this) : Player.s_Roots.IndexOf(m_GameObject));
		}

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null)
			{
				if (!Player.s_Roots.Remove(m_GameObject))
				{
					return;
				}
				Player.s_Roots.Insert(Math.Clamp(index, 0, Player.s_Roots.Count), m_GameObject);
				return;
			}
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(Math.Clamp(index, 0, m_Parent.m_Children.Count), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		// Children only, inactive ones included; "a/b" walks down the path.
		public Transform Find(string name)
		{
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (Transform child in m_Children)
			{
				if (child.m_GameObject.m_Name != first)
				{
					continue;
				}
				if (slash < 0)
				{
					return child;
				}
				Transform found = child.Find(name.Substring(slash + 1));
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++)
			{
				yield return m_Children[i];
			}
		}

		// ---- Space ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation.ToQuaternion(); }
			set { m_LocalRotation = Rot.From(value); }
		}

		public Quaternion rotation
		{
			get { return WorldRot().ToQuaternion(); }
			set { SetWorldRot(Rot.From(value)); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.ToEuler(); }
			set { m_LocalRotation = Rot.Euler(value); }
		}

		public Vector3 eulerAngles
		{
			get { return WorldRot().ToEuler(); }
			set { SetWorldRot(Rot.Euler(value)); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = m_LocalScale;
			Vector3 local = m_LocalRotation.Rotate(new Vector3(p.x * s.x, p.y * s.y, p.z * s.z)) + m_LocalPosition;
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (m_Parent == null ? position : m_Parent.InverseTransformPoint(position)) - m_LocalPosition;
			p = m_LocalRotation.Inverse().Rotate(p);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		internal Rot WorldRot()
		{
			return m_Parent == null ? m_LocalRotation : m_Parent.WorldRot() * m_LocalRotation;
		}

		void SetWorldRot(Rot r)
		{
			m_LocalRotation = m_Parent == null ? r : m_Parent.WorldRot().Inverse() * r;
		}

		internal Vector3 LossyScale()
		{
			Vector3 s = m_LocalScale;
			if (m_Parent != null)
			{
				Vector3 p = m_Parent.LossyScale();
				s = new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
			}
			return s;
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}

	// A unit quaternion in doubles for the hierarchy's arithmetic. Euler angles in the engine's order: z, then
	// x, then y.
	internal struct Rot
	{
		internal double w, x, y, z;

		internal static readonly Rot Identity = new Rot { w = 1 };

		public static Rot operator *(Rot a, Rot b)
		{
			return new Rot
			{
				w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z,
				x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				y = a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				z = a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			};
		}

		internal Rot Inverse()
		{
			return new Rot { w = w, x = -x, y = -y, z = -z };
		}

		internal Vector3 Rotate(Vector3 v)
		{
			double tx = 2 * (y * v.z - z * v.y), ty = 2 * (z * v.x - x * v.z), tz = 2 * (x * v.y - y * v.x);
			return new Vector3((float)(v.x + w * tx + y * tz - z * ty), (float)(v.y + w * ty + z * tx - x * tz), (float)(v.z + w * tz + x * ty - y * tx));
		}

		static Rot Axis(double deg, double ax, double ay, double az)
		{
			double h = deg * Math.PI / 360.0, s = Math.Sin(h);
			return new Rot { w = Math.Cos(h), x = ax * s, y = ay * s, z = az * s };
		}

		internal static Rot Euler(Vector3 e)
		{
			return Axis(e.y, 0, 1, 0) * Axis(e.x, 1, 0, 0) * Axis(e.z, 0, 0, 1);
		}

		internal Vector3 ToEuler()
		{
			double m12 = 2 * (y * z - x * w), m02 = 2 * (x * z + y * w), m22 = 1 - 2 * (x * x + y * y);
			double m10 = 2 * (x * y + z * w), m11 = 1 - 2 * (x * x + z * z), m20 = 2 * (x * z - y * w), m00 = 1 - 2 * (y * y + z * z);
			double ex = Math.Asin(Math.Clamp(-m12, -1.0, 1.0)), ey, ez;
			if (Math.Cos(ex) > 1e-6)
			{
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			else
			{
				ey = Math.Atan2(-m20, m00);
				ez = 0;
			}
			return new Vector3(Deg(ex), Deg(ey), Deg(ez));
		}

		static float Deg(double rad)
		{
			double d = rad * 180.0 / Math.PI % 360.0;
			if (d < 0)
			{
				d += 360.0;
			}
			return d < 1e-4 || d > 360.0 - 1e-4 ? 0f : (float)d;
		}

		internal static Rot From(Quaternion q)
		{
			double n = Math.Sqrt(q.w * q.w + q.x * q.x + q.y * q.y + q.z * q.z);
			return n < 1e-9 ? Identity : new Rot { w = q.w / n, x = q.x / n, y = q.y / n, z = q.z / n };
		}

		internal Quaternion ToQuaternion()
		{
			return new Quaternion((float)x, (float)y, (float)z, (float)w);
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal,
			Vertical
		}

		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		internal override void CopyTo(Transform t)
		{
			base.CopyTo(t);
			if (t is RectTransform rt)
			{
				rt.m_SizeDelta = m_SizeDelta;
				rt.m_Pivot = m_Pivot;
			}
		}

		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { m_Pivot = value; }
		}

		public Rect rect
		{
			get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			m_SizeDelta = axis == Axis.Horizontal ? new Vector2(size, m_SizeDelta.y) : new Vector2(m_SizeDelta.x, size);
		}

		// Bottom-left, top-left, top-right, bottom-right, in world space.
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			float x0 = -m_Pivot.x * m_SizeDelta.x, y0 = -m_Pivot.y * m_SizeDelta.y;
			float x1 = x0 + m_SizeDelta.x, y1 = y0 + m_SizeDelta.y;
			fourCornersArray[0] = TransformPoint(new Vector3(x0, y0, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(x0, y1, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(x1, y1, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(x1, y0, 0f));
		}
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// cam is ignored and the result is always true; Unity projects through the camera when
			// one is given and returns false when the ray misses the rectangle's plane.
			Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			localPoint = new Vector2(p.x, p.y);
			return true;
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			return true;
		}
	}
}
