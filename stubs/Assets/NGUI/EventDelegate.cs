// Stand-in for the NGUI kit's EventDelegate: a call (a delegate, or a target's method by name, as a prefab
// holds it and a copy keeps it) kept in a list and run when the list is executed.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[NonSerialized] Callback mCallback;
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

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
			mTarget.SendMessage(mMethodName);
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
