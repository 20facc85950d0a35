// Stand-in for the NGUI kit's EventDelegate: a call kept in a list (a delegate, or a method named on a
// component, as a built prefab holds it) and run when the list is executed.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
		}
		else if (mTarget != null)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			mTarget.GetType().GetMethod(mMethodName, flags, null, Type.EmptyTypes, null).Invoke(mTarget, null);
		}
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		list.Add(new EventDelegate(callback));
	}

	public static void Execute(List<EventDelegate> list)
	{
		// A copy, so a call may change the list.
		foreach (EventDelegate del in list.ToArray())
		{
			del.Execute();
		}
	}
}
