// Stand-in for the phone's native Bluetooth LE radio plug-in that BluetoothLE talks through: scan,
// connect, disconnect, write a packet, and a queue of what came back (robots found, link up/down,
// notifications). Behind it sit the simulated robots (SimulatedRobot); each event is queued with the
// engine-clock time it arrives at, and BluetoothLE.Update takes the due ones on the main thread.
using System.Collections.Generic;
using UnityEngine;

public class RadioEvent
{
	public enum KIND
	{
		FOUND,
		CONNECTED,
		DISCONNECTED,
		DATA
	}

	public KIND kind;
	public string name;
	public string address;
	public byte[] data;
	internal float time;
	internal SimulatedRobot robot;
}

public static class RadioPlugin
{
	private const float FIRST_ADVERT = 0.5f;
	private const float ADVERT_INTERVAL = 0.3f;
	private const float CONNECT_TIME = 0.5f;
	private const float DISCONNECT_TIME = 0.1f;
	private const float REPLY_TIME = 0.05f;

	private static List<RadioEvent> s_events = new List<RadioEvent>();
	private static SimulatedRobot s_connecting;

	/// <summary>The robot the link is up with, or null.</summary>
	internal static SimulatedRobot connected { get; private set; }

	public static void StartScan()
	{
		StopScan();
		float time = Time.time + FIRST_ADVERT;
		foreach (SimulatedRobot robot in SimulatedRobot.robots)
		{
			Queue(RadioEvent.KIND.FOUND, robot, null, time);
			time += ADVERT_INTERVAL;
		}
	}

	public static void StopScan()
	{
		s_events.RemoveAll(e => e.kind == RadioEvent.KIND.FOUND);
	}

	public static void Connect(string address)
	{
		SimulatedRobot robot = SimulatedRobot.robots.Find(r => r.address == address);
		if (null == robot || null != connected || null != s_connecting)
		{
			return;
		}
		s_connecting = robot;
		Queue(RadioEvent.KIND.CONNECTED, robot, null, Time.time + CONNECT_TIME);
	}

	public static void Disconnect()
	{
		SimulatedRobot robot = null != connected ? connected : s_connecting;
		if (null == robot)
		{
			return;
		}
		s_events.RemoveAll(e => e.robot == robot && e.kind != RadioEvent.KIND.FOUND);
		s_connecting = null;
		connected = null;
		robot.Disconnected();
		Queue(RadioEvent.KIND.DISCONNECTED, robot, null, Time.time + DISCONNECT_TIME);
	}

	/// <summary>
	/// Sends one packet to the connected robot; its answers come back as DATA events.
	/// </summary>
	public static void Write(byte[] packet)
	{
		if (null == connected)
		{
			return;
		}
		foreach (byte[] reply in connected.Receive((byte[])packet.Clone()))
		{
			Notify(connected, reply);
		}
	}

	/// <summary>
	/// Lets the robot run up to now, then hands out the earliest due event, if any.
	/// </summary>
	public static bool Receive(out RadioEvent radioEvent)
	{
		radioEvent = null;
		if (null != connected)
		{
			connected.Tick(Time.time);
		}
		for (int i = 0; i < s_events.Count; i++)
		{
			if (s_events[i].time <= Time.time && (null == radioEvent || s_events[i].time < radioEvent.time))
			{
				radioEvent = s_events[i];
			}
		}
		if (null == radioEvent)
		{
			return false;
		}
		s_events.Remove(radioEvent);

		if (radioEvent.kind == RadioEvent.KIND.CONNECTED)
		{
			s_connecting = null;
			connected = radioEvent.robot;
			connected.Connected(Time.time);
		}
		return true;
	}

	/// <summary>
	/// A notification from the robot, arriving shortly.
	/// </summary>
	internal static void Notify(SimulatedRobot robot, byte[] data)
	{
		if (robot == connected)
		{
			Queue(RadioEvent.KIND.DATA, robot, data, Time.time + REPLY_TIME);
		}
	}

	internal static void Reset()
	{
		s_events.Clear();
		s_connecting = null;
		connected = null;
	}

	private static void Queue(RadioEvent.KIND kind, SimulatedRobot robot, byte[] data, float time)
	{
		RadioEvent radioEvent = new RadioEvent();
		radioEvent.kind = kind;
		radioEvent.name = robot.name;
		radioEvent.address = robot.address;
		radioEvent.data = data;
		radioEvent.time = time;
		radioEvent.robot = robot;
		s_events.Add(radioEvent);
	}
}
