// Stand-in for the UnitySerializer kit's UnitySerializer: turns a list of GameObjects into JSON (or its
// UTF-8 bytes) and back. Each object is written as a tree: name, tag, active state, transform, and each
// component with its serialized fields (public or [SerializeField]/[SerializeThis], as the engine
// serializes them; a field holding a plain object is written field by field in the same way); references
// to objects inside the trees are kept, others come back null.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Serialization
{
	public static class UnitySerializer
	{
		public static byte[] Serialize(List<GameObject> trees)
		{
			// The bytes are just the UTF-8 text of the JSON, unlike the kit's Serialize, which
			// writes its own binary format; LevelSerializer.LoadNow in this stub decodes them as
			// UTF-8 JSON to match.
			return Encoding.UTF8.GetBytes(JSONSerialize(trees));
		}

		public static string JSONSerialize(List<GameObject> trees)
		{
			Context ctx = new Context();
			foreach (GameObject go in trees)
			{
				ctx.Number(go);
			}
			return new JsonObject { ["objects"] = new JsonArray(trees.Select(ctx.Write).ToArray()) }.ToJsonString();
		}

		// An empty text gives null.
		public static List<GameObject> JSONDeserialize(string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				return null;
			}
			Context ctx = new Context();
			bool wasDeserializing = LevelSerializer.IsDeserializing;
			LevelSerializer.IsDeserializing = true;
			try
			{
				JsonArray nodes = JsonNode.Parse(data)["objects"].AsArray();
				List<GameObject> trees = nodes.Select(n => ctx.Create(n.AsObject(), null)).ToList();
				ctx.Fill();
				return trees;
			}
			finally
			{
				LevelSerializer.IsDeserializing = wasDeserializing;
			}
		}

		// The fields the engine would serialize, base classes' first.
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			if (type == null || type == typeof(object))
			{
				return Enumerable.Empty<FieldInfo>();
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			return SerializedFields(type.BaseType).Concat(type.GetFields(flags).Where(f =>
				(f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeThis)))
				&& !f.IsNotSerialized && !f.IsInitOnly && Storable(f.FieldType)));
		}

		static bool Storable(Type t)
		{
			// Fields typed as a delegate are never saved here, unlike the kit's serializer, which
			// can store delegates whose method types were registered with DelegateSupport; as
			// DelegateSupport does nothing in this stub, such fields come back holding whatever
			// the new component starts with.
			return t != typeof(object) && !t.IsInterface && !t.IsPointer && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.IsArray && t.GetArrayRank() > 1);
		}

		// One (de)serialization: every object of the trees numbered in order; references are written as
		// these numbers.
		class Context : JsonConverterFactory
		{
			static readonly MethodInfo s_addComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

			readonly List<Object> m_objects = new List<Object>();
			readonly List<(Component component, JsonObject fields)> m_pending = new List<(Component, JsonObject)>();
			readonly Dictionary<GameObject, bool> m_active = new Dictionary<GameObject, bool>();
			public readonly JsonSerializerOptions Options;

			public Context()
			{
				DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
				resolver.Modifiers.Add(FieldsOnly);
				Options = new JsonSerializerOptions { TypeInfoResolver = resolver };
				Options.Converters.Add(this);
			}

			static void FieldsOnly(JsonTypeInfo info)
			{
				if (info.Kind != JsonTypeInfoKind.Object)
				{
					return;
				}
				info.Properties.Clear();
				foreach (FieldInfo f in SerializedFields(info.Type))
				{
					JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
					p.Get = f.GetValue;
					p.Set = f.SetValue;
					info.Properties.Add(p);
				}
			}

			public void Number(GameObject go)
			{
				m_objects.Add(go);
				m_objects.AddRange(Components(go));
				for (int i = 0; i < go.transform.childCount; i++)
				{
					Number(go.transform.GetChild(i).gameObject);
				}
			}

			static IEnumerable<Component> Components(GameObject go)
			{
				return go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go);
			}

			public JsonObject Write(GameObject go)
			{
				Transform t = go.transform;
				JsonObject node = new JsonObject
				{
					["name"] = go.name,
					["tag"] = t.tag,
					["active"] = go.activeSelf,
					["position"] = Node(t.localPosition),
					["rotation"] = Node(t.localEulerAngles),
					["scale"] = Node(t.localScale),
				};
				if (t is RectTransform rt)
				{
					node["anchoredPosition"] = Node(rt.anchoredPosition);
					node["sizeDelta"] = Node(rt.sizeDelta);
					node["pivot"] = Node(rt.pivot);
				}
				JsonArray components = new JsonArray();
				foreach (Component c in Components(go))
				{
					JsonObject fields = new JsonObject();
					foreach (FieldInfo f in SerializedFields(c.GetType()))
					{
						fields[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(c), f.FieldType, Options);
					}
					JsonObject entry = new JsonObject { ["type"] = c.GetType().AssemblyQualifiedName, ["fields"] = fields };
					if (c is Behaviour b)
					{
						entry["enabled"] = b.enabled;
					}
					components.Add(entry);
				}
				node["components"] = components;
				node["children"] = new JsonArray(Enumerable.Range(0, t.childCount).Select(i => Write(t.GetChild(i).gameObject)).ToArray());
				return node;
			}

			JsonNode Node<T>(T value)
			{
				return JsonSerializer.SerializeToNode(value, Options);
			}

			T Value<T>(JsonNode node)
			{
				return node.Deserialize<T>(Options);
			}

			// Builds the object inactive, so that no component wakes before Fill has set its fields.
			public GameObject Create(JsonObject node, Transform parent)
			{
				GameObject go = new GameObject((string)node["name"]);
				go.SetActive(false);
				m_active[go] = (bool)node["active"];
				m_objects.Add(go);
				if (parent != null)
				{
					go.transform.SetParent(parent, false);
				}
				List<Component> reused = new List<Component>();
				foreach (JsonNode entry in node["components"].AsArray())
				{
					Type type = Type.GetType((string)entry["type"]);
					Component c = type == typeof(Transform) ? go.transform
						: Components(go).FirstOrDefault(k => k.GetType() == type && !reused.Contains(k))
						?? (Component)s_addComponent.MakeGenericMethod(type).Invoke(go, null);
					reused.Add(c);
					m_objects.Add(c);
					m_pending.Add((c, entry.AsObject()));
				}
				Transform t = go.transform;
				t.tag = (string)node["tag"];
				t.localPosition = Value<Vector3>(node["position"]);
				t.localEulerAngles = Value<Vector3>(node["rotation"]);
				t.localScale = Value<Vector3>(node["scale"]);
				if (t is RectTransform rt && node["sizeDelta"] != null)
				{
					rt.anchoredPosition = Value<Vector2>(node["anchoredPosition"]);
					rt.sizeDelta = Value<Vector2>(node["sizeDelta"]);
					rt.pivot = Value<Vector2>(node["pivot"]);
				}
				foreach (JsonNode child in node["children"].AsArray())
				{
					Create(child.AsObject(), go.transform);
				}
				return go;
			}

			// Sets the fields once every object exists, then wakes the trees as they were (deepest first, so
			// each root's activation reaches a finished tree).
			public void Fill()
			{
				foreach ((Component c, JsonObject entry) in m_pending)
				{
					foreach (FieldInfo f in SerializedFields(c.GetType()))
					{
						if (entry["fields"].AsObject().TryGetPropertyValue(f.Name, out JsonNode value))
						{
							f.SetValue(c, value == null ? null : value.Deserialize(f.FieldType, Options));
						}
					}
					if (c is Behaviour b && entry["enabled"] != null)
					{
						b.enabled = (bool)entry["enabled"];
					}
					if (c is UniqueIdentifier id)
					{
						id.IsDeserializing = true;
					}
				}
				List<GameObject> objects = m_objects.OfType<GameObject>().ToList();
				for (int i = objects.Count - 1; i >= 0; i--)
				{
					objects[i].SetActive(m_active[objects[i]]);
				}
			}

			public override bool CanConvert(Type typeToConvert)
			{
				return typeof(Object).IsAssignableFrom(typeToConvert);
			}

			public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
			{
				return (JsonConverter)Activator.CreateInstance(typeof(Reference<>).MakeGenericType(typeToConvert), this);
			}

			class Reference<T> : JsonConverter<T> where T : Object
			{
				readonly Context m_ctx;

				public Reference(Context ctx)
				{
					m_ctx = ctx;
				}

				public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
				{
					int i = reader.GetInt32();
					return i < m_ctx.m_objects.Count ? m_ctx.m_objects[i] as T : null;
				}

				public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
				{
					int i = m_ctx.m_objects.IndexOf(value);
					if (i < 0)
					{
						writer.WriteNullValue();
					}
					else
					{
						writer.WriteNumberValue(i);
					}
				}
			}
		}
	}
}
