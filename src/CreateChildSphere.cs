/*
 * On a fresh start, with a 40 percent chance, spawns the prefab at a random point three units away
 * and parents it here. The static constructor registers three function types for this class with
 * DelegateSupport.
 */
using UnityEngine;

public class CreateChildSphere : MonoBehaviour 
{
	public Transform prefab;
	
	static CreateChildSphere()
	{
		DelegateSupport.RegisterFunctionType<CreateChildSphere, string>();
		DelegateSupport.RegisterFunctionType<CreateChildSphere, bool>();
		DelegateSupport.RegisterFunctionType<CreateChildSphere, Transform>();
	}
	
	void Start () 
	{
		if (LevelSerializer.IsDeserializing)
			return;
		
		if (Random.value < 0.4)
		{
			var newChild = Instantiate(prefab, transform.position + Random.onUnitSphere * 3, Quaternion.identity) as Transform;
			newChild.parent = transform;
		}
	}
}
