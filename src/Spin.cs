using UnityEngine;

/// <summary>
/// Simple script that rotates an object automatically.
/// </summary>

public class Spin : MonoBehaviour
{
	public float rotationsPerSecond = 0.1f;

	void Update ()
	{
		Vector3 localRot = transform.localEulerAngles;
		// The default 0.1 turns 36 degrees per second about local y.
		localRot.y += rotationsPerSecond * 360.0f * Time.deltaTime;
		transform.localEulerAngles = localRot;
	}
}
