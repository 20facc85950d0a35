/*
 * Survives scene loads and, 0.3 seconds after starting, loads the scene named Example through
 * Application.LoadLevel.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/Test Loading")]
public class TestLoading : MonoBehaviour
{
	void Start () 
	{
		DontDestroyOnLoad(this);	
		Invoke ("LoadLevel", 0.3f);
	}

	void LoadLevel ()
	{
		Application.LoadLevel ("Example");
	}	
}
