// Stand-in for the UnitySerializer kit's UniqueIdentifier: gives its object a lasting id, and tells
// whether the object was restored by a load.
using System;
using UnityEngine;

public class UniqueIdentifier : MonoBehaviour
{
	[SerializeField] string m_id;
	[NonSerialized] public bool IsDeserializing;

	public string Id
	{
		get
		{
			if (string.IsNullOrEmpty(m_id))
			{
				m_id = Guid.NewGuid().ToString();
			}
			return m_id;
		}
	}
}
