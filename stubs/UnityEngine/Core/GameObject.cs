// Stand-in for the engine's GameObject, Component, Behaviour and MonoBehaviour: the component list, the
// active flags with OnEnable/OnDisable down the tree, AddComponent (with RequireComponent), GetComponent*,
// SendMessage by name, Find/FindWithTag in the scene, coroutines and Invoke by name (run by Player).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal string m_Tag = "Untagged";
		internal bool m_Scene;
		bool m_Destroying;

		public GameObject(string name) : this(name, null, false)
		{
		}

		internal GameObject(string name, Transform parent, bool rect)
		{
			m_Name = name;
			m_Scene = Player.s_BuildingPrefab == 0;
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (parent != null)
			{
				m_Transform.m_Parent = parent;
				parent.m_Children.Add(m_Transform);
			}
			else if (m_Scene)
			{
				Player.s_Roots.Add(this);
			}
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		// In the scene (not a prefab): decided by the root the object hangs under.
		internal bool IsInScene
		{
			get
			{
				Transform t = m_Transform;
				while (t.m_Parent != null)
				{
					t = t.m_Parent;
				}
				return t.m_GameObject.m_Scene && !t.m_GameObject.m_Destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			m_ActiveSelf = value;
			Refresh();
		}

		// Sends the Awake/OnEnable/OnDisable messages the subtree's state now calls for.
		internal void Refresh()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			CollectBehaviours(list);
			Player.Activate(list);
		}

		internal void CollectBehaviours(List<MonoBehaviour> list)
		{
			foreach (Component c in m_Components)
			{
				if (c is MonoBehaviour mb)
				{
					list.Add(mb);
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectBehaviours(list);
			}
		}

		internal void CollectTree(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectTree(list);
			}
		}

		// ---- Components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (r.m_Type != null && !r.m_Type.IsAbstract && GetComponent(r.m_Type) == null)
				{
					AddComponent(r.m_Type);
				}
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
				{
					ConvertToRect();
					return m_Transform;
				}
				Debug.LogError("Can't add component '" + type.Name + "' to " + m_Name + " because such a component is already added to the game object!");
				return null;
			}
			Component c = (Component)NewInstance(type);
			Attach(c);
			if (c is MonoBehaviour mb)
			{
				Player.Activate(new List<MonoBehaviour> { mb });
			}
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Player.s_Behaviours.Add(mb);
			}
		}

		void ConvertToRect()
		{
			Transform old = m_Transform;
			RectTransform rt = new RectTransform();
			rt.m_GameObject = this;
			old.CopyTo(rt);
			rt.m_Parent = old.m_Parent;
			rt.m_Children.AddRange(old.m_Children);
			foreach (Transform child in rt.m_Children)
			{
				child.m_Parent = rt;
			}
			if (old.m_Parent != null)
			{
				old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			}
			m_Components[m_Components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (c.GetType().Name == type || c.GetType().FullName == type)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				Collect(found, includeInactive);
			}
			return found.ToArray();
		}

		internal void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !m_ActiveSelf)
			{
				return;
			}
			if (this is T self)
			{
				found.Add(self);
			}
			foreach (Component c in m_Components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.Collect(found, includeInactive);
			}
		}

		// ---- Messages ----

		public void SendMessage(string methodName, object value)
		{
			Message(methodName, value, true);
		}

		// Calls the named method on each MonoBehaviour of this (active) object; false when none has it.
		internal bool Message(string methodName, object value, bool requireReceiver)
		{
			if (!activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				MethodInfo m = c is MonoBehaviour mb && !mb.m_Destroyed ? Player.FindMethod(mb.GetType(), methodName, -1) : null;
				if (m != null)
				{
					received = true;
					Player.Call((MonoBehaviour)c, m, value);
				}
			}
			if (!received && requireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
			return received;
		}

		// ---- Scene look-ups ----

		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Player.ActiveObjects<GameObject>())
			{
				if (go.m_Name != first || (rootOnly && go.m_Transform.m_Parent != null))
				{
					continue;
				}
				if (slash < 0)
				{
					return go;
				}
				Transform t = go.m_Transform.Find(path.Substring(slash + 1));
				if (t != null && t.m_GameObject.activeInHierarchy)
				{
					return t.m_GameObject;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws for an
			// undefined tag.
			foreach (GameObject go in Player.ActiveObjects<GameObject>())
			{
				if (go.m_Tag == tag)
				{
					return go;
				}
			}
			return null;
		}

		// ---- Destruction (Player calls these at the end of the frame, DestroyImmediate at once) ----

		internal void DestroyTree()
		{
			if (m_Destroying)
			{
				return;
			}
			m_Destroying = true;
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			CollectBehaviours(list);
			foreach (MonoBehaviour b in list)
			{
				Player.Disable(b);
			}
			foreach (MonoBehaviour b in list)
			{
				Player.Destroying(b);
			}
			if (m_Transform.m_Parent != null)
			{
				m_Transform.m_Parent.m_Children.Remove(m_Transform);
			}
			else
			{
				Player.s_Roots.Remove(this);
			}
			foreach (GameObject go in tree)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour mb)
					{
						Player.Forget(mb);
					}
				}
			}
		}

		internal void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Player.Disable(mb);
				Player.Destroying(mb);
				Player.Forget(mb);
			}
			m_Components.Remove(c);
			c.m_Destroyed = true;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			// A destroyed component still answers here and in the members below, whereas Unity
			// throws MissingReferenceException when a destroyed object's members are used.
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.m_Transform; }
		}

		public string tag
		{
			get { return m_GameObject.m_Tag; }
			// Any string is taken as a tag, unlike Unity, which throws when the tag is not
			// defined.
			set { m_GameObject.m_Tag = value; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			m_GameObject.Message(methodName, null, true);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (this is MonoBehaviour mb && (object)m_GameObject != null)
				{
					Player.Activate(new List<MonoBehaviour> { mb });
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_EnableSent;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Player.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Player.FindMethod(GetType(), methodName, -1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!m_GameObject.activeInHierarchy)
			{
				return Player.StartCoroutine(this, null);
			}
			return Player.StartCoroutine(this, Player.Call(this, m, null) as IEnumerator);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Player.StopCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Player.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			Player.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Player.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Player.CancelInvokes(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Player.s_Invokes.Exists(i => ReferenceEquals(i.m_Owner, this) && i.m_Name == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
