// Stand-in for the engine's UnityEngine.Events: UnityAction, UnityEvent and UnityEvent<T0>.
// Runtime listeners (AddListener) live only in the instance; persistent listeners (what a scene or
// prefab wires up, here added in code with AddPersistentListener) are serialized, so Instantiate
// copies them and points their targets at the copies. Invoke calls persistent listeners first, then
// runtime ones, as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// Unity's enum also has a Void mode. There is none here, so an EventDefined call stands in for
	/// it by falling back to a method with no parameters, as Find shows.
	/// </summary>
	internal enum PersistentListenerMode
	{
		EventDefined,
		Object,
		Int,
		Float,
		String,
		Bool
	}

	// One listener wired up by name, as the engine stores it.
	[Serializable]
	internal class PersistentCall
	{
		[SerializeField] internal Object m_Target;
		[SerializeField] internal string m_MethodName;
		[SerializeField] internal PersistentListenerMode m_Mode;
		[SerializeField] internal Object m_ObjectArgument;
		[SerializeField] internal int m_IntArgument;
		[SerializeField] internal float m_FloatArgument;
		[SerializeField] internal string m_StringArgument;
		[SerializeField] internal bool m_BoolArgument;

		internal object Argument
		{
			get
			{
				switch (m_Mode)
				{
					case PersistentListenerMode.Object: return m_ObjectArgument;
					case PersistentListenerMode.Int: return m_IntArgument;
					case PersistentListenerMode.Float: return m_FloatArgument;
					case PersistentListenerMode.String: return m_StringArgument;
					case PersistentListenerMode.Bool: return m_BoolArgument;
					default: return null;
				}
			}
		}

		// The event's own arguments when the method takes them, else none; a fixed argument when set.
		internal MethodInfo Find(Type[] eventArgs, out bool passEventArgs)
		{
			passEventArgs = false;
			MethodInfo none = null;
			for (Type type = m_Target.GetType(); type != null; type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != m_MethodName)
						continue;
					ParameterInfo[] parameters = method.GetParameters();
					if (m_Mode != PersistentListenerMode.EventDefined)
					{
						object argument = Argument;
						if (parameters.Length == 1 && (argument == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(argument)))
							return method;
						continue;
					}
					if (parameters.Length == eventArgs.Length && eventArgs.Length > 0)
					{
						bool fits = true;
						for (int i = 0; i < parameters.Length; i++)
							fits &= parameters[i].ParameterType.IsAssignableFrom(eventArgs[i]);
						if (fits)
						{
							passEventArgs = true;
							return method;
						}
					}
					if (parameters.Length == 0 && none == null)
						none = method;
				}
			}
			return none;
		}

		internal void Invoke(object[] args, Type[] eventArgs)
		{
			if (m_Target == null)
				return;
			bool passEventArgs;
			MethodInfo method = Find(eventArgs, out passEventArgs);
			if (method == null)
				return;
			object[] parameters = m_Mode != PersistentListenerMode.EventDefined ? new object[] { Argument } : passEventArgs ? args : null;
			try
			{
				method.Invoke(method.IsStatic ? null : m_Target, parameters);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		internal abstract Type[] ArgumentTypes { get; }

		public void RemoveAllListeners()
		{
			ClearRuntimeListeners();
		}

		internal abstract void ClearRuntimeListeners();

		// For scenes and prefabs built in code: calls target.methodName on Invoke, with the event's
		// arguments when the method takes them, else with none.
		public void AddPersistentListener(Object target, string methodName)
		{
			AddPersistentCall(new PersistentCall { m_Target = target, m_MethodName = methodName });
		}

		// As above, with a fixed argument: a UnityEngine.Object, int, float, string or bool.
		public void AddPersistentListener(Object target, string methodName, object argument)
		{
			PersistentCall call = new PersistentCall { m_Target = target, m_MethodName = methodName };
			if (argument is Object || argument == null) { call.m_Mode = PersistentListenerMode.Object; call.m_ObjectArgument = (Object)argument; }
			else if (argument is int) { call.m_Mode = PersistentListenerMode.Int; call.m_IntArgument = (int)argument; }
			else if (argument is float) { call.m_Mode = PersistentListenerMode.Float; call.m_FloatArgument = (float)argument; }
			else if (argument is string) { call.m_Mode = PersistentListenerMode.String; call.m_StringArgument = (string)argument; }
			else if (argument is bool) { call.m_Mode = PersistentListenerMode.Bool; call.m_BoolArgument = (bool)argument; }
			else throw new ArgumentException("A persistent argument is an Object, int, float, string or bool: " + argument.GetType());
			AddPersistentCall(call);
		}

		private void AddPersistentCall(PersistentCall call)
		{
			if (call.m_Target == null)
				throw new ArgumentNullException("target");
			bool passEventArgs;
			if (call.Find(ArgumentTypes, out passEventArgs) == null)
				throw new ArgumentException("No method " + call.m_MethodName + " on " + call.m_Target.GetType() + " fits this event");
			if (m_PersistentCalls == null)
				m_PersistentCalls = new List<PersistentCall>();
			m_PersistentCalls.Add(call);
		}

		internal void InvokePersistent(object[] args)
		{
			if (m_PersistentCalls == null)
				return;
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
				call.Invoke(args, ArgumentTypes);
		}
	}

	/// <summary>
	/// Unlike Unity's UnityEvent, neither this class nor UnityEvent&lt;T0&gt; has RemoveListener,
	/// so runtime listeners can only be removed all at once, through RemoveAllListeners.
	/// </summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] private List<UnityAction> m_Calls;

		internal override Type[] ArgumentTypes { get { return Type.EmptyTypes; } }

		public void AddListener(UnityAction call)
		{
			(m_Calls ?? (m_Calls = new List<UnityAction>())).Add(call);
		}

		internal override void ClearRuntimeListeners()
		{
			m_Calls = null;
		}

		public void Invoke()
		{
			InvokePersistent(null);
			if (m_Calls == null)
				return;
			foreach (UnityAction call in m_Calls.ToArray())
				call();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] private List<UnityAction<T0>> m_Calls;

		internal override Type[] ArgumentTypes { get { return new Type[] { typeof(T0) }; } }

		public void AddListener(UnityAction<T0> call)
		{
			(m_Calls ?? (m_Calls = new List<UnityAction<T0>>())).Add(call);
		}

		internal override void ClearRuntimeListeners()
		{
			m_Calls = null;
		}

		/// <summary>
		/// This is internal in this stub, while Unity's UnityEvent&lt;T0&gt;.Invoke is public, so
		/// only code in this assembly can raise the event.
		/// </summary>
		internal void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			if (m_Calls == null)
				return;
			foreach (UnityAction<T0> call in m_Calls.ToArray())
				call(arg0);
		}
	}
}
