using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// High-level robot actions (servos, lights, wheels, poses, sounds) turned into BluetoothLE
/// commands. Servo positions and servo colours go into the link's servo frame; the rest is sent
/// at once. Servos are numbered in module order, slot order, from the current robot's modules.
/// </summary>
public class ScriptControl : MonoBehaviour
{
	public BluetoothLE BLE;

	private Dictionary<int, int> m_servoIndex;
	private byte[] m_rgbLEDs = new byte[BluetoothLE.MODULE_COUNT * 2];
	private bool[] m_pcbLEDs = new bool[TimelineManager.PCB_LED_COUNT];
	private byte m_leftDirection;
	private byte m_rightDirection;
	private byte m_leftSpeed;
	private byte m_rightSpeed;

	// A timed VSL action (setPose with a time, setMove, setRotate) keeps the controller busy until then.
	private float m_busyUntil;
	private float m_stopMotorsAt = -1.0f;

	// One in a pop-up (the sound recorder's timeline) drives the app's radio link.
	void Awake()
	{
		if (BLE == null)
		{
			BLE = BluetoothLE.instance;
		}
	}

	void Update()
	{
		if (m_stopMotorsAt >= 0.0f && Time.time >= m_stopMotorsAt)
		{
			m_stopMotorsAt = -1.0f;
			stopMotors();
		}
	}

	/// <summary>
	/// Numbers the servos of the current robot's modules: 0 for the first servo slot of the first
	/// module, and so on.
	/// </summary>
	public void setServoIndex()
	{
		m_servoIndex = new Dictionary<int, int>();
		PelrolixConfig pelrolix = PageManagerSingleton.Instance != null ? PageManagerSingleton.Instance.currentPelrolix : null;
		if (null == pelrolix || null == pelrolix.modules)
		{
			return;
		}

		int index = 0;
		for (int module = 0; module < pelrolix.modules.Length; module++)
		{
			List<COMPONENT> components = pelrolix.modules[module].components;
			for (int slot = 0; null != components && slot < components.Count; slot++)
			{
				if (components[slot] == COMPONENT.SERVO && index < BluetoothLE.SERVO_COUNT)
				{
					m_servoIndex[Key(module, slot)] = index++;
				}
			}
		}
	}

	/// <summary>
	/// -1 when the module has no servo in that slot.
	/// </summary>
	public int getServoIndex(int module, int slot)
	{
		if (null == m_servoIndex)
		{
			setServoIndex();
		}
		int index;
		return m_servoIndex.TryGetValue(Key(module, slot), out index) ? index : -1;
	}

	private static int Key(int module, int slot)
	{
		return module << 8 | slot;
	}

	/// <summary>
	/// angle is -90..90 degrees; 90 is the raw position 24, -90 the raw 232.
	/// </summary>
	public void setServo(int module, int slot, float angle)
	{
		int index = getServoIndex(module, slot);
		if (index < 0)
		{
			return;
		}
		float part = (90.0f - Mathf.Clamp(angle, -90.0f, 90.0f)) / 180.0f;
		BLE.setServoPosition(index, (byte)Mathf.RoundToInt(BluetoothLE.SERVO_MIN + part * (BluetoothLE.SERVO_MAX - BluetoothLE.SERVO_MIN)));
	}

	/// <summary>
	/// The timeline's special PCB module is the brain's LEDs: a colour turns one on, black turns it off.
	/// </summary>
	public void setServoColor(int module, int slot, Color color)
	{
		if (module == TimelineManager.SPECIAL_PCB_MODULE)
		{
			setPCBLEDs(slot, color.r + color.g + color.b > 0.0f);
			return;
		}
		int index = getServoIndex(module, slot);
		if (index >= 0)
		{
			BLE.setServoLED(index, ServoLEDColor(color));
		}
	}

	private static byte ServoLEDColor(Color color)
	{
		byte value = 0;
		if (color.r >= 0.5f) value |= BluetoothLE.SERVO_LED_RED;
		if (color.g >= 0.5f) value |= BluetoothLE.SERVO_LED_GREEN;
		if (color.b >= 0.5f) value |= BluetoothLE.SERVO_LED_BLUE;
		return value;
	}

	/// <summary>
	/// Colours the RGB LED of a module, fading over time seconds (0..7).
	/// </summary>
	public void setColor(int module, Color color, float time = 0)
	{
		if (module < 0 || module >= BluetoothLE.MODULE_COUNT)
		{
			return;
		}
		int fade = Mathf.Clamp(Mathf.RoundToInt(time), 0, BluetoothLE.RGB_LED_MAX_FADE);
		m_rgbLEDs[module * 2] = (byte)(Channel(color.r) | Channel(color.g) << 4);
		m_rgbLEDs[module * 2 + 1] = (byte)(Channel(color.b) | fade << 4);
		SendRGBLEDs();
	}

	private static int Channel(float value)
	{
		return Mathf.Clamp(Mathf.RoundToInt(value * 15.0f), 0, 15);
	}

	private void SendRGBLEDs()
	{
		byte[] command = new byte[1 + m_rgbLEDs.Length];
		command[0] = BluetoothLE.CMD_SET_RGB_LED_1;
		System.Array.Copy(m_rgbLEDs, 0, command, 1, m_rgbLEDs.Length);
		BLE.SendCommand(command);
	}

	/// <summary>
	/// The brain's four LEDs, in the order blue, red, green, yellow.
	/// </summary>
	public void setPCBLEDs(bool blue, bool red, bool green, bool yellow)
	{
		m_pcbLEDs[0] = blue;
		m_pcbLEDs[1] = red;
		m_pcbLEDs[2] = green;
		m_pcbLEDs[3] = yellow;
		SendPCBLEDs();
	}

	public void setPCBLEDs(int slot, bool on)
	{
		m_pcbLEDs[slot] = on;
		SendPCBLEDs();
	}

	private void SendPCBLEDs()
	{
		byte[] command = new byte[1 + m_pcbLEDs.Length];
		command[0] = BluetoothLE.CMD_SET_PCB_LED;
		for (int i = 0; i < m_pcbLEDs.Length; i++)
		{
			command[1 + i] = (byte)(m_pcbLEDs[i] ? 1 : 0);
		}
		BLE.SendCommand(command);
	}

	/// <summary>
	/// Left wheel: forward, backward, or stopped when both or neither are set; at the link's motorOutputSpeed.
	/// </summary>
	public void setMoveLeft(bool forward, bool backward)
	{
		m_leftDirection = Direction(forward, backward);
		m_leftSpeed = BLE.motorOutputSpeed;
		SendMotors();
	}

	public void setMoveRight(bool forward, bool backward)
	{
		m_rightDirection = Direction(forward, backward);
		m_rightSpeed = BLE.motorOutputSpeed;
		SendMotors();
	}

	private static byte Direction(bool forward, bool backward)
	{
		if (forward == backward)
		{
			return BluetoothLE.MOTOR_STOP;
		}
		return forward ? BluetoothLE.MOTOR_FORWARD : BluetoothLE.MOTOR_BACKWARD;
	}

	private void SendMotors()
	{
		byte[] command = new byte[5];
		command[0] = BluetoothLE.CMD_SET_MOTORS;
		command[1] = m_leftDirection;
		command[2] = m_rightDirection;
		command[3] = m_leftDirection == BluetoothLE.MOTOR_STOP ? (byte)0 : m_leftSpeed;
		command[4] = m_rightDirection == BluetoothLE.MOTOR_STOP ? (byte)0 : m_rightSpeed;
		BLE.SendCommand(command);
	}

	public void stopMotors()
	{
		m_leftDirection = m_rightDirection = BluetoothLE.MOTOR_STOP;
		SendMotors();
	}

	/// <summary>
	/// Servo colours, module LEDs and brain LEDs all off.
	/// </summary>
	public void resetLEDs()
	{
		for (int i = 0; i < BluetoothLE.SERVO_COUNT; i++)
		{
			BLE.setServoLED(i, 0);
		}
		System.Array.Clear(m_rgbLEDs, 0, m_rgbLEDs.Length);
		SendRGBLEDs();
		setPCBLEDs(false, false, false, false);
	}

	/// <summary>
	/// Every servo back to the middle.
	/// </summary>
	public void ServosReset()
	{
		for (int i = 0; i < BluetoothLE.SERVO_COUNT; i++)
		{
			BLE.setServoPosition(i, BluetoothLE.SERVO_MIDDLE);
		}
	}

	/// <summary>
	/// True while a robot is connected and no timed action is running.
	/// </summary>
	public bool Available()
	{
		return null != BLE && BLE.IsDeviceConnected() && Time.time >= m_busyUntil;
	}

	/// <summary>
	/// Raw positions for the servos in order (pose[0] is servo 0), sent at once; the controller
	/// stays busy for time seconds while the robot gets there.
	/// </summary>
	public void setPose(byte[] pose, float time = 0)
	{
		for (int i = 0; i < pose.Length && i < BluetoothLE.SERVO_COUNT; i++)
		{
			BLE.setServoPosition(i, pose[i]);
		}
		BLE.writeServoPositions();
		m_busyUntil = Time.time + time;
	}

	/// <summary>
	/// Both wheels forward (or backward) at speed 0..255 for time seconds.
	/// </summary>
	public void setMove(bool forward, float speed, float time)
	{
		byte direction = forward ? BluetoothLE.MOTOR_FORWARD : BluetoothLE.MOTOR_BACKWARD;
		DriveFor(direction, direction, speed, time);
	}

	/// <summary>
	/// Turns on the spot, to the right (left wheel forward) or to the left, for time seconds.
	/// </summary>
	public void setRotate(bool right, float speed, float time)
	{
		DriveFor(right ? BluetoothLE.MOTOR_FORWARD : BluetoothLE.MOTOR_BACKWARD,
			right ? BluetoothLE.MOTOR_BACKWARD : BluetoothLE.MOTOR_FORWARD, speed, time);
	}

	private void DriveFor(byte left, byte right, float speed, float time)
	{
		m_leftDirection = left;
		m_rightDirection = right;
		m_leftSpeed = m_rightSpeed = (byte)Mathf.Clamp(Mathf.RoundToInt(speed), 0, 255);
		SendMotors();
		m_busyUntil = Time.time + time;
		m_stopMotorsAt = m_busyUntil;
	}

	/// <summary>
	/// The robot plays one of its sounds, by name.
	/// </summary>
	public void setSound(string sound)
	{
		byte[] command = new byte[BluetoothLE.PACKET_SIZE];
		command[0] = BluetoothLE.CMD_PLAY_SOUND;
		BluetoothLE.WriteName(command, 1, BluetoothLE.PACKET_SIZE - 1, sound);
		BLE.SendCommand(command);
	}

	/// <summary>
	/// Ragdoll: the servos go limp (motor state off); otherwise they hold.
	/// </summary>
	public void setRagdoll(bool ragdoll)
	{
		BLE.setMotorState(!ragdoll);
	}
}
