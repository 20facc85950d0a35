/*
 * Holds a GUIText reference; its Unity callbacks have empty bodies.
 */
using UnityEngine;

public class DebugText : MonoBehaviour
{
	public GUIText guiTextComponent;

	void Start()
    {
	}

	void OnGUI()
    {
	}

	void Update()
    {
	}
}
