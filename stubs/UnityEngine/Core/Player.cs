// Stand-in for the engine player's frame loop (Player: what the start program drives), the messages sent by
// name (found by reflection, cached per type), coroutines, Invoke, the clock (Time: a fixed step a frame,
// keeping pace with the wall clock) and the yield instructions (YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, Coroutine, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		// The fixed step of the simulated clock.
		internal const float FrameTime = 1f / 30f;
		internal const double Eps = 1e-5;
		internal static double s_Time, s_RealTime;
		// The wall clock the frames keep pace with: a frame ends no sooner than one step after the last.
		static readonly System.Diagnostics.Stopwatch s_Wall = System.Diagnostics.Stopwatch.StartNew();
		static double s_WallDue;
		internal static float s_DeltaTime = FrameTime;
		internal static float s_TimeScale = 1f;
		internal static int s_FrameCount;
		internal static bool s_InFrame;
		// Whether the frame has reached its end-of-frame coroutines (a WaitForEndOfFrame yielded before then
		// resumes in this frame).
		internal static bool s_EndOfFrame;
		internal static bool s_Loading;
		internal static int s_BuildingPrefab;
		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, double>> s_PendingDestroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static IEnumerable<GameObject> Roots
		{
			get { return s_Roots.ToArray(); }
		}

		// Between BeginLoad and EndLoad objects are created as a scene being loaded: no messages.
		public static void BeginLoad()
		{
			s_Loading = true;
		}

		// Awake, then OnEnable, to the active objects' components in creation order.
		public static void EndLoad()
		{
			s_Loading = false;
			Activate(new List<MonoBehaviour>(s_Behaviours));
		}

		public static void Frame()
		{
			s_InFrame = true;
			s_DeltaTime = FrameTime * s_TimeScale;
			s_EndOfFrame = false;
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour b in s_Behaviours.ToArray())
				{
					if (!b.m_Started && b.m_EnableSent && !b.m_Destroyed)
					{
						any = true;
						b.m_Started = true;
						if (Send(b, "Start") is IEnumerator routine)
						{
							StartCoroutine(b, routine);
						}
					}
				}
				if (!any)
				{
					break;
				}
			}
			SendAll("Update");
			foreach (InvokeEntry inv in s_Invokes.ToArray())
			{
				for (int guard = 0; guard < 100 && !inv.m_Cancelled && s_Time >= inv.m_Due - Eps; guard++)
				{
					if (inv.m_Rate > 0f)
					{
						inv.m_Due += inv.m_Rate;
					}
					else
					{
						inv.m_Cancelled = true;
						s_Invokes.Remove(inv);
					}
					Call(inv.m_Owner, inv.m_Method, null);
				}
			}
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!c.m_Done && c.m_Frame <= s_FrameCount && (c.m_Kind == 0 || (c.m_Kind == 1 && s_Time >= c.m_Until - Eps) || (c.m_Kind == 3 && !c.m_Wait.keepWaiting)))
				{
					Step(c);
				}
			}
			SendAll("LateUpdate");
			s_EndOfFrame = true;
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!c.m_Done && c.m_Kind == 2 && c.m_Frame <= s_FrameCount)
				{
					Step(c);
				}
			}
			Predicate<KeyValuePair<Object, double>> isDue = p => p.Value <= s_Time + Eps;
			List<KeyValuePair<Object, double>> due = s_PendingDestroys.FindAll(isDue);
			s_PendingDestroys.RemoveAll(isDue);
			foreach (KeyValuePair<Object, double> p in due)
			{
				Object.DestroyImmediate(p.Key);
			}
			Input.NextFrame();
			s_InFrame = false;
			s_FrameCount++;
			s_Time += s_DeltaTime;
			s_RealTime += FrameTime;
			KeepPace();
		}

		// Sleeps where the loop runs ahead of the wall clock; after an idle spell it starts afresh.
		static void KeepPace()
		{
			double now = s_Wall.Elapsed.TotalSeconds;
			s_WallDue = Math.Max(s_WallDue + FrameTime, now - FrameTime);
			if (s_WallDue > now)
			{
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(s_WallDue - now));
			}
		}

		// Frames until that much simulated (unscaled) time has passed; at least one.
		public static void Run(float seconds)
		{
			double end = s_RealTime + seconds - Eps;
			do
			{
				Frame();
			}
			while (s_RealTime < end);
		}

		// Destroys the whole scene at once, resets the clock and the engine's statics.
		public static void Reset()
		{
			s_Loading = false;
			foreach (GameObject go in s_Roots.ToArray())
			{
				Object.DestroyImmediate(go);
			}
			s_Roots.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroys.Clear();
			Resources.s_Prefabs.Clear();
			s_BuildingPrefab = 0;
			s_Time = s_RealTime = 0;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			s_DeltaTime = FrameTime;
			Microphone.Reset();
			Input.NextFrame();
		}

		static void SendAll(string message)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
			{
				if (b.m_Started && b.m_EnableSent && !b.m_Destroyed)
				{
					Send(b, message);
				}
			}
		}

		// ---- Messages ----

		// Off first (OnDisable; deactivation stops coroutines), then Awake, then OnEnable, as each
		// behaviour's state now calls for.
		internal static void Activate(List<MonoBehaviour> list)
		{
			foreach (MonoBehaviour b in list)
			{
				if (!ShouldEnable(b))
				{
					Disable(b);
				}
				if (!b.m_Destroyed && !b.m_GameObject.activeInHierarchy)
				{
					StopCoroutines(b);
				}
			}
			if (s_Loading)
			{
				return;
			}
			foreach (MonoBehaviour b in list)
			{
				if (!b.m_Awoken && CanAwake(b))
				{
					b.m_Awoken = true;
					Send(b, "Awake");
				}
			}
			foreach (MonoBehaviour b in list)
			{
				if (!b.m_EnableSent && ShouldEnable(b))
				{
					b.m_EnableSent = true;
					Send(b, "OnEnable");
				}
			}
		}

		// OnDisable, if OnEnable was the last sent.
		internal static void Disable(MonoBehaviour b)
		{
			if (b.m_EnableSent)
			{
				b.m_EnableSent = false;
				Send(b, "OnDisable");
			}
		}

		// Before a behaviour goes: its coroutines stop, then OnDestroy if it was awoken.
		internal static void Destroying(MonoBehaviour b)
		{
			StopCoroutines(b);
			if (b.m_Awoken && !b.m_Destroyed)
			{
				Send(b, "OnDestroy");
			}
		}

		static bool CanAwake(MonoBehaviour b)
		{
			return !b.m_Destroyed && !s_Loading && b.m_GameObject.activeInHierarchy && b.m_GameObject.IsInScene;
		}

		static bool ShouldEnable(MonoBehaviour b)
		{
			return b.m_Awoken && b.m_Enabled && CanAwake(b);
		}

		// A method by name on the behaviour's class or its bases (any access); arity 0: parameterless only,
		// -1: none or one parameter.
		internal static MethodInfo FindMethod(Type type, string name, int arity)
		{
			if (s_Methods.TryGetValue((type, name, arity), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && (n == 0 || (arity < 0 && n == 1)) && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
				}
			}
			s_Methods[(type, name, arity)] = found;
			return found;
		}

		internal static object Send(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message, 0);
			return m == null ? null : Call(b, m, null);
		}

		// Calls the method; an exception is logged and the frame goes on, as in the engine.
		internal static object Call(MonoBehaviour b, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try
			{
				return m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			Coroutine c = new Coroutine(owner, routine, null);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.m_Done)
			{
				return;
			}
			bool more;
			try
			{
				more = c.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (c.m_Done)
			{
				return;
			}
			if (!more)
			{
				c.m_Done = true;
				s_Coroutines.Remove(c);
				foreach (Coroutine waiter in c.m_Waiters.ToArray())
				{
					if (!waiter.m_Done && waiter.m_Kind == 4)
					{
						Step(waiter);
					}
				}
				c.m_Waiters.Clear();
				return;
			}
			object y = c.m_Routine.Current;
			c.m_Frame = s_InFrame ? s_FrameCount + 1 : s_FrameCount;
			c.m_Wait = null;
			if (y is WaitForSeconds w)
			{
				c.m_Kind = 1;
				c.m_Until = s_Time + w.m_Seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				c.m_Kind = 2;
				if (s_InFrame && !s_EndOfFrame)
				{
					c.m_Frame = s_FrameCount;
				}
			}
			else if (y is Coroutine other)
			{
				c.m_Kind = other.m_Done ? 0 : 4;
				other.m_Waiters.Add(c);
			}
			else if (y is IEnumerator nested)
			{
				Coroutine child = new Coroutine(c.m_Owner, nested, c);
				s_Coroutines.Add(child);
				c.m_Kind = 4;
				child.m_Waiters.Add(c);
				Step(child);
			}
			else if (y is YieldInstruction wait)
			{
				c.m_Kind = 3;
				c.m_Wait = wait;
			}
			else
			{
				c.m_Kind = 0;
			}
		}

		static void Stop(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
			foreach (Coroutine child in s_Coroutines.FindAll(x => x.m_NestedIn == c))
			{
				Stop(child);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Coroutines.FindAll(x => ReferenceEquals(x.m_Owner, owner) && ReferenceEquals(x.m_Routine, routine)))
			{
				Stop(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines.FindAll(x => ReferenceEquals(x.m_Owner, owner)))
			{
				Stop(c);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			MethodInfo m = FindMethod(owner.GetType(), name, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			s_Invokes.Add(new InvokeEntry { m_Owner = owner, m_Name = name, m_Method = m, m_Due = s_Time + time, m_Rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			foreach (InvokeEntry inv in s_Invokes.FindAll(i => ReferenceEquals(i.m_Owner, owner) && (name == null || i.m_Name == name)))
			{
				inv.m_Cancelled = true;
				s_Invokes.Remove(inv);
			}
		}

		// A destroyed behaviour: no more coroutines, invokes or frames.
		internal static void Forget(MonoBehaviour b)
		{
			StopCoroutines(b);
			CancelInvokes(b, null);
			s_Behaviours.Remove(b);
		}

		// What is a T among the scene's active objects and their components, depth first from the roots in order.
		internal static List<T> ActiveObjects<T>()
		{
			List<T> list = new List<T>();
			foreach (GameObject root in s_Roots.ToArray())
			{
				root.Collect(list, false);
			}
			return list;
		}
	}

	internal sealed class InvokeEntry
	{
		internal MonoBehaviour m_Owner;
		internal string m_Name;
		internal MethodInfo m_Method;
		internal double m_Due;
		internal float m_Rate;
		internal bool m_Cancelled;
	}

	public class YieldInstruction
	{
		internal virtual bool keepWaiting
		{
			get { return false; }
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
		public WaitForEndOfFrame()
		{
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly Coroutine m_NestedIn;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
		internal bool m_Done;
		// What it waits for: 0 the next frame, 1 a time, 2 the end of the frame, 3 an instruction, 4 another coroutine.
		internal int m_Kind;
		internal int m_Frame;
		internal double m_Until;
		internal YieldInstruction m_Wait;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, Coroutine nestedIn)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_NestedIn = nestedIn;
		}

		internal override bool keepWaiting
		{
			get { return !m_Done; }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal AsyncOperation()
		{
		}
	}

	public static class Time
	{
		public static float time
		{
			get { return (float)Player.s_Time; }
		}

		public static float deltaTime
		{
			get { return Player.s_DeltaTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)Player.s_RealTime; }
		}

		public static float timeScale
		{
			get { return Player.s_TimeScale; }
			set { Player.s_TimeScale = value; }
		}
	}
}
