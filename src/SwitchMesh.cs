/*
 * Clicking the object's collider swaps the MeshFilter's mesh for the assigned one.
 */
using UnityEngine;

public class SwitchMesh : MonoBehaviour
{
	public Mesh mesh;
	
	void OnMouseDown ()
	{
		GetComponent<MeshFilter>().mesh = mesh;
	}
}
