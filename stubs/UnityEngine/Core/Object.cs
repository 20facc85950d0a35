// Stand-in for the engine's UnityEngine.Object: identity, destroyed-equals-null, Instantiate (copies a
// GameObject tree with its serialized fields, references inside the tree pointed at the copies), Destroy
// and DestroyImmediate, and the scene look-ups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID;
		internal int m_InstanceID = ++s_NextID;
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { return this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set
			{
				if (this is Component c && (object)c.m_GameObject != null)
				{
					c.m_GameObject.m_Name = value;
				}
				else
				{
					m_Name = value;
				}
			}
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn)
			{
				return xn && yn;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			if (other is Object o)
			{
				return this == o;
			}
			return other == null && m_Destroyed;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj) || RefuseTransform(obj))
			{
				return;
			}
			Player.s_PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Player.s_Time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored, whereas Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj) || RefuseTransform(obj))
			{
				return;
			}
			if (obj is GameObject go)
			{
				go.DestroyTree();
			}
			else if (obj is Component c)
			{
				c.m_GameObject.DestroyComponent(c);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		// A transform goes only with its GameObject: true, with the engine's error logged, for one.
		static bool RefuseTransform(Object obj)
		{
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return true;
			}
			return false;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// There is one scene and it is never unloaded.
		}

		// ---- Look-ups (the scene only, active objects) ----

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Player.ActiveObjects<T>().ToArray();
		}

		// ---- Instantiate ----

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
			if (src == null)
			{
				// Copied field by field with the original's references shared, so its lists and
				// arrays are the very instances the original holds; Unity copies a plain Object's
				// serialized data into new ones.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_InstanceID = ++s_NextID;
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			GameObject root = CloneObject(src, null, map, pairs);
			root.m_Name = src.m_Name + "(Clone)";
			for (int i = 0; i < pairs.Count; i += 2)
			{
				CopyFields(pairs[i], pairs[i + 1], map);
			}
			if (place)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			if (root.IsInScene && !Player.s_Loading)
			{
				root.Refresh();
			}
			return map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject go = new GameObject(src.m_Name, parent, src.m_Transform is RectTransform);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_Tag = src.m_Tag;
			src.m_Transform.CopyTo(go.m_Transform);
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			foreach (Component c in src.m_Components.ToArray())
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component nc = NewInstance(c.GetType()) as Component;
				if (c is Behaviour b)
				{
					((Behaviour)nc).m_Enabled = b.m_Enabled;
				}
				go.Attach(nc);
				map[c] = nc;
				pairs.Add(c);
				pairs.Add(nc);
			}
			foreach (Transform child in src.m_Transform.m_Children.ToArray())
			{
				CloneObject(child.m_GameObject, go.m_Transform, map, pairs);
			}
			return go;
		}

		internal static object NewInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		// The fields the engine serializes (Instantiate copies them, JsonUtility writes them): public or
		// [SerializeField], not [NonSerialized], not readonly.
		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
		}

		// Instantiate copies the serialized fields; the engine's own components (this assembly) copy all their
		// state but the [NonSerialized].
		static bool IsCopied(FieldInfo f)
		{
			return f.DeclaringType.Assembly == typeof(Object).Assembly ? !f.IsDefined(typeof(NonSerializedAttribute), false) : IsSerialized(f);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsCopied(f) && TryCopy(f.GetValue(src), f.FieldType, map, depth, out object v))
					{
						f.SetValue(dst, v);
					}
				}
			}
		}

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly) && !(t.Namespace ?? "").StartsWith("System");
		}

		static bool IsSerializableType(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainSerializable(t)
				|| (t.IsArray && t.GetArrayRank() == 1) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
		}

		static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			if (depth > 10)
			{
				return false;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (value is Object o && map.TryGetValue(o, out Object mapped))
				{
					result = mapped;
				}
				return true;
			}
			if (type.IsValueType || type == typeof(string))
			{
				return true;
			}
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Type et = type.GetElementType();
				if (!IsSerializableType(et))
				{
					return false;
				}
				// A null array stays null in the copy, as a null list does below, whereas Unity
				// serializes a null array or list field as an empty one.
				if (value == null)
				{
					return true;
				}
				Array a = (Array)value, na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					if (TryCopy(a.GetValue(i), et, map, depth + 1, out object e))
					{
						na.SetValue(e, i);
					}
				}
				result = na;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				if (!IsSerializableType(et))
				{
					return false;
				}
				if (value == null)
				{
					return true;
				}
				IList l = (IList)value, nl = (IList)Activator.CreateInstance(type);
				foreach (object item in l)
				{
					nl.Add(TryCopy(item, et, map, depth + 1, out object e) ? e : null);
				}
				result = nl;
				return true;
			}
			if (type == typeof(object) || type.IsInterface)
			{
				return false;
			}
			if (value == null)
			{
				// A null field of a plain serializable class stays null in the copy, where Unity's
				// serializer, which has no null for such classes, fills in a new instance.
				return IsPlainSerializable(type);
			}
			if (!IsPlainSerializable(value.GetType()))
			{
				return false;
			}
			object copy = NewInstance(value.GetType());
			CopyFields(value, copy, map, depth + 1);
			result = copy;
			return true;
		}
	}
}
