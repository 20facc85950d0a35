/*
 * On a fresh start, removes the DeletedComponent on the same object; this is skipped during level
 * deserialization.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/Delete Component")]
public class DeleteComponent : MonoBehaviour 
{
	void Start () 
	{
		if (!LevelSerializer.IsDeserializing)
			Destroy(GetComponent<DeletedComponent>());
	}
}
