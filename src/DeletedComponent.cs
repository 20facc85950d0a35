/*
 * An empty component listed under Storage/Tests that DeleteComponent destroys on fresh starts.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/Deleted Component")]
public class DeletedComponent : MonoBehaviour 
{
}
