// Stand-in for the engine's Resources folder: a GameObject path is built by the [Prefab(path)] builder
// that Resources/ compiles (a prefab: outside the scene, cached); text, sound and picture paths are read
// from the Resources folder beside the program, by path without extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Marks a static GameObject Build() method that builds the prefab for Resources.Load(path).
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class PrefabAttribute : Attribute
	{
		internal readonly string m_Path;

		public PrefabAttribute(string path)
		{
			m_Path = path;
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, MethodInfo> s_Builders;
		static int s_ScannedAssemblies;

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance == null || systemTypeInstance == typeof(Object) ? null : systemTypeInstance;
			if (type == null || type == typeof(GameObject))
			{
				GameObject prefab = LoadPrefab(path);
				if (prefab != null || type != null)
				{
					return prefab;
				}
			}
			string file = FindFile(path);
			string name = Path.GetFileName(path);
			string ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
			if (type == null)
			{
				type = file == null ? null : ext == ".wav" || ext == ".mp3" || ext == ".ogg" ? typeof(AudioClip)
					: ext == ".png" || ext == ".jpg" || ext == ".jpeg" ? typeof(Sprite) : typeof(TextAsset);
			}
			if (type == typeof(TextAsset))
			{
				return file == null ? null : new TextAsset(name, File.ReadAllBytes(file));
			}
			if (type == typeof(AudioClip))
			{
				// A missing file gives a silent one-sample clip here, not the null Unity returns.
				return file != null && ext == ".wav" ? AudioClip.FromWav(name, File.ReadAllBytes(file)) : AudioClip.Create(name, 1, 1, 44100, false, false);
			}
			if (type == typeof(Sprite))
			{
				// A sprite with only the name comes back even when no file exists, where Unity
				// returns null.
				return new Sprite(name);
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		static GameObject LoadPrefab(string path)
		{
			path = Normalize(path);
			if (s_Prefabs.TryGetValue(path, out GameObject cached) && cached != null)
			{
				return cached;
			}
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (s_Builders == null || (!s_Builders.ContainsKey(path) && assemblies.Length != s_ScannedAssemblies))
			{
				Scan(assemblies);
			}
			if (!s_Builders.TryGetValue(path, out MethodInfo build))
			{
				return null;
			}
			GameObject prefab;
			Player.s_BuildingPrefab++;
			try
			{
				prefab = (GameObject)build.Invoke(null, null);
			}
			finally
			{
				Player.s_BuildingPrefab--;
			}
			s_Prefabs[path] = prefab;
			return prefab;
		}

		static void Scan(Assembly[] assemblies)
		{
			s_Builders = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
			s_ScannedAssemblies = assemblies.Length;
			// Only assemblies built against this one can hold prefab builders.
			foreach (Assembly a in assemblies.Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine")))
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t == null)
					{
						continue;
					}
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						foreach (PrefabAttribute p in m.GetCustomAttributes<PrefabAttribute>(false))
						{
							s_Builders[Normalize(p.m_Path)] = m;
						}
					}
				}
			}
		}

		// Forward slashes, none at either end.
		static string Normalize(string path)
		{
			return path.Replace('\\', '/').Trim('/');
		}

		// The file under Resources/ for a path without extension (any extension), matched ignoring case.
		static string FindFile(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] parts = Normalize(path).Split('/');
			for (int i = 0; i < parts.Length && dir != null; i++)
			{
				if (!Directory.Exists(dir))
				{
					return null;
				}
				string found = null;
				if (i < parts.Length - 1)
				{
					foreach (string d in Directory.GetDirectories(dir))
					{
						if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
						{
							found = d;
							break;
						}
					}
				}
				else
				{
					foreach (string f in Directory.GetFiles(dir))
					{
						string ext = Path.GetExtension(f).ToLowerInvariant();
						if (ext != ".cs" && ext != ".meta" && (string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase)
							|| string.Equals(Path.GetFileName(f), parts[i], StringComparison.OrdinalIgnoreCase)))
						{
							found = f;
							break;
						}
					}
				}
				dir = found;
			}
			return dir;
		}
	}
}
