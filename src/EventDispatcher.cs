using System;

/// <summary>
/// A list of listeners called in the order they were added. FireEvent calls the listeners held when
/// it starts, so with the generic dispatchers a listener may remove itself (or clear the list)
/// while the event fires.
/// </summary>
public class EventDispatcher
{
	private Action m_listeners;

	public void AddListener(Action listener)
	{
		m_listeners += listener;
	}

	public void FireEvent()
	{
		Action listeners = m_listeners;
		if (listeners != null)
			listeners();
	}
}

public class EventDispatcher<T>
{
	private Action<T> m_listeners;

	public void AddListener(Action<T> listener)
	{
		m_listeners += listener;
	}

	public void RemoveListener(Action<T> listener)
	{
		m_listeners -= listener;
	}

	public void ClearListeners()
	{
		m_listeners = null;
	}

	public void FireEvent(T arg)
	{
		Action<T> listeners = m_listeners;
		if (listeners != null)
			listeners(arg);
	}
}

public class EventDispatcher<T1, T2>
{
	private Action<T1, T2> m_listeners;

	public void AddListener(Action<T1, T2> listener)
	{
		m_listeners += listener;
	}

	public void RemoveListener(Action<T1, T2> listener)
	{
		m_listeners -= listener;
	}

	public void ClearListeners()
	{
		m_listeners = null;
	}

	/// <summary>
	/// The second argument is optional: dialogs that only report success or failure leave it at its
	/// default.
	/// </summary>
	public void FireEvent(T1 arg1, T2 arg2 = default(T2))
	{
		Action<T1, T2> listeners = m_listeners;
		if (listeners != null)
			listeners(arg1, arg2);
	}
}
