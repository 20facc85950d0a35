/*
 * Unless its UniqueIdentifier reports deserialization, starts an extended coroutine that endlessly
 * scales the object up to five times its starting local scale and back, with each leg taking about
 * three seconds.
 */
using UnityEngine;
using System.Collections;

public class ScaleObject : MonoBehaviour 
{
	void Start () 
	{
		if (!GetComponent<UniqueIdentifier>().IsDeserializing)
			this.StartExtendedCoroutine (ScaleMe());
	}
		
	IEnumerator ScaleMe () 
	{
		// Capturing the starting scale once keeps later cycles from compounding.
		var scale = transform.localScale;
		var newScale = scale * 5;
		
		while (true)
		{
			float t = 0;
			while (t < 1)
			{
				transform.localScale = Vector3.Lerp (scale, newScale, t);
				
				t += Time.deltaTime/3;
				yield return null;
			}
			
			t = 0;
			while (t < 1)
			{
				transform.localScale = Vector3.Lerp (newScale, scale, t);
				
				t += Time.deltaTime/3;
				yield return null;
			}
		}
	}
}
