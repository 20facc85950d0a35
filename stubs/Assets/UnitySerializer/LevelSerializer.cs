// Stand-in for the UnitySerializer kit's LevelSerializer: saves the object with the given UniqueIdentifier id
// (with its children) to bytes and loads it back, replacing the live object of the same id.
// IsDeserializing stays true while a load runs and through the first frame after it, so the restored
// objects' Start can tell they were loaded.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Serialization;
using UnityEngine;

public static class LevelSerializer
{
	public static bool IsDeserializing { get; internal set; }

	public static byte[] SerializeLevel(bool urgent, string id)
	{
		UniqueIdentifier[] all = Object.FindObjectsOfType<UniqueIdentifier>();
		return UnitySerializer.Serialize(all.Where(u => u.Id == id).Select(u => u.gameObject).ToList());
	}

	public static void LoadNow(byte[] data, bool dontDeleteExistingItems, bool showLoadingGUI)
	{
		IsDeserializing = true;
		List<GameObject> loaded = UnitySerializer.JSONDeserialize(Encoding.UTF8.GetString(data));
		List<UniqueIdentifier> restored = loaded.Select(go => go.GetComponent<UniqueIdentifier>()).Where(u => u != null).ToList();
		if (!dontDeleteExistingItems)
		{
			foreach (UniqueIdentifier old in Object.FindObjectsOfType<UniqueIdentifier>())
			{
				if (restored.Any(u => u.Id == old.Id) && !loaded.Contains(old.gameObject))
				{
					Object.Destroy(old.gameObject);
				}
			}
		}
		if (restored.Count > 0)
		{
			restored[0].StartCoroutine(EndAfterFrame());
		}
		else
		{
			IsDeserializing = false;
		}
	}

	static IEnumerator EndAfterFrame()
	{
		yield return null;
		IsDeserializing = false;
	}
}
