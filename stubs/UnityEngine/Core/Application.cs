// Stand-in for the engine's Application, PlayerPrefs, Debug, JsonUtility, SceneManagement and the
// inspector attributes. The data folder is the one the setting ROBOTICS_DATA names (default ./data);
// PlayerPrefs is a JSON file there; the log goes to standard output; there are no scenes to load.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		IPhonePlayer
	}

	public static class Application
	{
		public static bool isEditor
		{
			// Always false here, whereas Unity gives true when the game runs inside its editor.
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			// Fixed to LinuxPlayer on whatever machine runs this, unlike Unity, which reports the
			// platform that is actually running.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("ROBOTICS_DATA");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(Environment.CurrentDirectory, "data");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static NetworkReachability internetReachability
		{
			get
			{
				// Decided only by whether the setting ROBOTICS_SERVER_URL is set, with no network
				// check, whereas Unity reports the device's actual connection.
				return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ROBOTICS_SERVER_URL"))
					? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		// The phone's language, from the setting ROBOTICS_LOCALE (e.g. "fr-FR") or else the machine's culture.
		public static SystemLanguage systemLanguage
		{
			get
			{
				string locale = Environment.GetEnvironmentVariable("ROBOTICS_LOCALE");
				// Any language not listed below comes back as English, where Unity would name it
				// or give Unknown.
				switch (string.IsNullOrEmpty(locale) ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : locale.Split('-', '_')[0].ToLowerInvariant())
				{
					case "da": return SystemLanguage.Danish;
					case "nl": return SystemLanguage.Dutch;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "ja": return SystemLanguage.Japanese;
					case "nb": case "nn": case "no": return SystemLanguage.Norwegian;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					case "sv": return SystemLanguage.Swedish;
					default: return SystemLanguage.English;
				}
			}
		}

		public static void LoadLevel(string name)
		{
			SceneManagement.SceneManager.LoadScene(name);
		}

		public static void OpenURL(string url)
		{
			// Only prints the URL, whereas Unity opens it.
			Console.Out.WriteLine("[open url] " + url);
		}

		public static void Quit()
		{
			// Only prints and the process keeps running, whereas Unity closes the player.
			Console.Out.WriteLine("[quit]");
		}
	}

	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_Store;
		static string s_File;

		// The store of the current data folder, loaded again when the folder changes.
		static Store Current
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (file != s_File)
				{
					s_File = file;
					s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
				}
				return s_Store;
			}
		}

		public static bool HasKey(string key)
		{
			return Current.ints.ContainsKey(key) || Current.strings.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			return Current.ints.TryGetValue(key, out int v) ? v : 0;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Current.strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Current.strings.Remove(key);
			Current.ints[key] = value;
			// Writes the file on every change, whereas Unity writes PlayerPrefs to disk only on
			// Save or when the application quits.
			Save();
		}

		public static void SetString(string key, string value)
		{
			Current.ints.Remove(key);
			Current.strings[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			Current.ints.Remove(key);
			Current.strings.Remove(key);
			Save();
		}

		public static void Save()
		{
			Store store = Current;
			File.WriteAllText(s_File, JsonSerializer.Serialize(store));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(Text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("Error: " + Text(message));
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void LogException(Exception exception)
		{
			string trace = exception.StackTrace ?? "";
			int end = trace.IndexOf('\n');
			// Prints only the first stack frame, on one line, where Unity logs the whole trace.
			Console.Out.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + " " + (end < 0 ? trace : trace.Substring(0, end)).Trim());
		}
	}

	// Public fields and [SerializeField] fields, as the engine's serializer writes plain classes.
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
		};

		static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
			{
				return;
			}
			info.Properties.Clear();
			if (info.Type.IsClass && info.CreateObject == null)
			{
				Type t = info.Type;
				info.CreateObject = () => Object.NewInstance(t);
			}
			List<Type> chain = new List<Type>();
			for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Object.IsSerialized(f))
					{
						JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
						p.Get = f.GetValue;
						p.Set = f.SetValue;
						info.Properties.Add(p);
					}
				}
			}
		}

		public static string ToJson(object obj)
		{
			return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
		}

		// Bad JSON throws ArgumentException, as the engine's does.
		public static T FromJson<T>(string json)
		{
			try
			{
				return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, s_Options);
			}
			catch (JsonException e)
			{
				throw new ArgumentException(e.Message, e);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
		public SerializeField()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
		public HideInInspector()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type;

		public RequireComponent(Type requiredComponent)
		{
			m_Type = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
		public ExecuteInEditMode()
		{
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex
		{
			// Always 0, where Unity gives the index of the scene in the build.
			get { return 0; }
		}
	}

	// There are no scenes: loading one says what it would load and does nothing else.
	public static class SceneManager
	{
		public static int sceneCountInBuildSettings
		{
			get { return 1; }
		}

		public static Scene GetActiveScene()
		{
			return new Scene();
		}

		public static void LoadScene(string sceneName)
		{
			Console.Out.WriteLine("[load scene] " + sceneName);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Console.Out.WriteLine("[load scene] " + sceneBuildIndex);
		}
	}
}
