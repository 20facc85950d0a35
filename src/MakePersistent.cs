/*
 * Keeps this object alive across scene loads, starting from Start.
 */
using UnityEngine;

public class MakePersistent : MonoBehaviour
{
	void Start ()
	{
		DontDestroyOnLoad(this);
	}
}
