// Stand-in for the NGUI kit's EventDelegate: a call (a delegate) kept in a list and run when the list is
// executed.
using System;
using System.Collections.Generic;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[NonSerialized] Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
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
