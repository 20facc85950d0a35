// Stand-in for the UnitySerializer kit's RadicalLibrary.Radical helper (re-parenting) and its extended
// coroutines, started here as the engine's coroutines on the object's script.
using System.Collections;
using UnityEngine;

namespace RadicalLibrary
{
	public static class Radical
	{
		public static void SetParent(Transform child, GameObject parent, bool worldPositionStays)
		{
			child.SetParent(parent.transform, worldPositionStays);
		}

		public static void SetParent(GameObject child, GameObject parent, bool worldPositionStays)
		{
			SetParent(child.transform, parent, worldPositionStays);
		}
	}
}

public static class ExtendedCoroutines
{
	public static Coroutine StartExtendedCoroutine(this MonoBehaviour behaviour, IEnumerator routine)
	{
		return behaviour.StartCoroutine(routine);
	}

	public static Coroutine StartExtendedCoroutine(this GameObject go, IEnumerator routine)
	{
		return go.GetComponent<MonoBehaviour>().StartCoroutine(routine);
	}
}
