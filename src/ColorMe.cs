/*
 * Unless its UniqueIdentifier reports deserialization, fades the material colour from its starting
 * value to blue and back forever. Each leg takes about three seconds because t grows by
 * deltaTime/3.
 */
using UnityEngine;
using System.Collections;

public class ColorMe : MonoBehaviourEx
{
	void Start () 
	{
		if (!GetComponent<UniqueIdentifier>().IsDeserializing)
			StartCoroutine ("DoColorMe");
	}
		
	IEnumerator DoColorMe () 
	{
		var col = GetComponent<Renderer>().material.color;
		var target = Color.blue;
		
		while (true)
		{
			float t = 0;
			while (t < 1)
			{
				GetComponent<Renderer>().material.color = Color.Lerp (col, target, t);
				
				t += Time.deltaTime/3;
				yield return null;
			}
			
			t = 0;
			while (t < 1)
			{
				GetComponent<Renderer>().material.color = Color.Lerp (target, col, t);
				
				t += Time.deltaTime/3;
				yield return null;
			}
		}
	}
}
