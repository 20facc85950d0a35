// Stand-in for the Swrve analytics SDK's SwrveComponent: the scene's component giving the SDK object.
using UnityEngine;

public class SwrveComponent : MonoBehaviour
{
	static SwrveComponent s_instance;

	public SwrveSDK SDK = new SwrveSDK();

	public static SwrveComponent Instance
	{
		get
		{
			if (s_instance == null)
			{
				SwrveComponent[] all = FindObjectsOfType<SwrveComponent>();
				s_instance = all.Length > 0 ? all[0] : null;
			}
			return s_instance;
		}
	}
}
