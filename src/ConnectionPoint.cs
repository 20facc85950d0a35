/*
 * Marks a connection anchor on a node with its role flags, index and optional outgoing arrow.
 */
using UnityEngine;


public class ConnectionPoint : MonoBehaviour {

	public bool isInput;
	public bool isOutput;
    public bool isElse;
    public ArrowHelper outArrow;

    public int index;

    public Vector3 position
    {
        get
        {
            return transform.position;
        }
    }
}
