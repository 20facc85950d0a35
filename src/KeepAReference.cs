/*
 * Holds an inspector-set GameObject and CreateTexture reference and has no behaviour.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/KeepAReference")]
public class KeepAReference : MonoBehaviour 
{
	public GameObject reference;
	public CreateTexture createTextureTest;
}
