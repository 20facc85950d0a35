/*
 * MyCoroutine starts through StartExtendedCoroutine only on a fresh start, while Hello starts
 * through StartCoroutine every time, including after a load. MyCoroutine counts once per second
 * and Hello once every ten seconds.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Storage/Tests/Coroutines")]
public class TestCoroutines : MonoBehaviour
{
	void Start () 
	{
		if (!LevelSerializer.IsDeserializing)
			gameObject.StartExtendedCoroutine (MyCoroutine());
	
		StartCoroutine ("Hello");
	}
	
	IEnumerator Hello ()
	{
		var i = 1000;
		while (true)
		{
			i++;
			yield return StartCoroutine (WaitSeconds (10));
		}
	}
	
	IEnumerator MyCoroutine ()
	{
		var a = 0;
		while (true)
		{
			a++;
			yield return WaitSeconds( 1 );
		}
	}
	
	/// <summary>
	/// Waits whole frames, adding deltaTime after each one, until time is reached.
	/// </summary>
	IEnumerator WaitSeconds (float time)
	{
		float t = 0;
		while (t < time)
		{
			yield return null;
			t += Time.deltaTime;
		}
	}
}
