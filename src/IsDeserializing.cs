/*
 * An empty MonoBehaviour whose Awake, Start and Update do nothing.
 */
using UnityEngine;

public class IsDeserializing : MonoBehaviour 
{
	void Awake () 
	{
	
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
