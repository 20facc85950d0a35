using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Robot-type values of animation files, as AnimationData compares them with BluetoothLE.robotType:
/// the tall robots (three head servos) and the short ones (two head servos) of each generation.
/// </summary>
public enum TYPE
{
	WHEEL = 1,
	EASY = 2,
	WHEEL_V2 = 4,
	SMORPH = 5
}

/// <summary>
/// Robot type of the link itself: with no robot connected and no practice robot chosen the app works
/// on its own on-screen robot.
/// </summary>
public static class BLEAPP_ROBOT_TYPE
{
	public const int ROBOT_TYPE_SIMULATOR = -1;
}

/// <summary>
/// The app's link to the robot over the phone's Bluetooth LE radio plug-in (RadioPlugin): scans,
/// connects, writes commands and reads the robot's notifications. Commands and notifications are
/// PACKET_SIZE bytes; byte 0 is the command number (CMD_*), a notification carries the number of the
/// command it answers (CMD_STATUS also comes unasked when buttons or stored motions change), then
/// its data from byte 1. Callbacks are delivered from Update, on the main thread.
/// </summary>
public class BluetoothLE : MonoBehaviour
{
	// ROBOT_TYPE follows PelrolixConfig.MODEL's order, so setRobotType keeps the model's value.
	public enum ROBOT_TYPE
	{
		DRONE = 0,
		TALL_ZIPPED = 1,
		SMALL_ZIPPED = 2,
		G16DRONE = 3,
		TALL_ZIPPED_G16 = 4,
		SMALL_ZIPPED_G16 = 5
	}

	// The humanoid types as the firmware names them; KS are the tall robots, v1 the short ones, and
	// v0 the first short ones, which have no model of their own in the app.
	public enum ERobotType
	{
		G15_KS = 1,
		G15_v1 = 2,
		G16_KS = 4,
		G16_v1 = 5,
		G15_v0 = 6,
		G16_v0 = 7
	}

	public enum ELanguageCode
	{
		US_ENGLISH = 1,
		UK_ENGLISH,
		FRENCH,
		SPANISH,
		ITALIAN,
		GERMAN,
		RUSSIAN,
		SWEDISH,
		DUTCH,
		NORWEGIAN,
		DANISH,
		PORTUGUESE,
		PORTUGUESE_BRAZIL,
		JAPANESE,
		SIMPLIFIED_CHINESE,
		TRADITIONAL_CHINESE,
		ENGLISH_US_EU,
		SPANISH_MEXICO
	}

	public const int PACKET_SIZE = 20;

	// Command numbers, in the order of DebugScreen's hint table.
	public const byte CMD_STATUS = 0x01;
	public const byte CMD_GET_CONFIG_1 = 0x02;
	public const byte CMD_GET_CONFIG_2 = 0x03;
	public const byte CMD_SET_CONFIG_1 = 0x04;
	public const byte CMD_SET_CONFIG_2 = 0x05;
	public const byte CMD_SET_NAME = 0x06;
	public const byte CMD_GET_NAME = 0x07;
	public const byte CMD_SET_SERVO_POS = 0x08;
	public const byte CMD_GET_SERVO_POS = 0x09;
	public const byte CMD_GET_SERVO_STATUS = 0x0A;
	public const byte CMD_SET_SERVO_STATUS = 0x0B;
	public const byte CMD_SET_SERVO_LED = 0x0C;
	public const byte CMD_SET_MOTORS = 0x0D;
	public const byte CMD_GET_MOTORS = 0x0E;
	public const byte CMD_GET_RGB_LED_1 = 0x0F;
	public const byte CMD_GET_RGB_LED_2 = 0x10;
	public const byte CMD_SET_RGB_LED_1 = 0x11;
	public const byte CMD_SET_RGB_LED_2 = 0x12;
	public const byte CMD_GET_LIM_INFO = 0x13;
	public const byte CMD_CHANGE_LIM_NAME = 0x14;
	public const byte CMD_PLAY_LIM = 0x15;
	public const byte CMD_RECORD_LIM = 0x16;
	public const byte CMD_DELETE_LIM = 0x17;
	public const byte CMD_GET_PRESET_INFO = 0x18;
	public const byte CMD_PLAY_PRESET = 0x19;
	public const byte CMD_SEND_PIN = 0x1A;
	public const byte CMD_SET_TIME = 0x1B;
	public const byte CMD_SET_PCB_LED = 0x1C;
	public const byte CMD_GET_TIME = 0x1D;
	public const byte CMD_GET_SERVO_LED = 0x1E;
	public const byte CMD_PLAY_SOUND = 0x1F;

	// Status bytes (the CMD_STATUS data, kept in status).
	public const int STATUS_ROBOT_TYPE = 0;
	public const int STATUS_FIRMWARE_MAJOR = 1;
	public const int STATUS_LANGUAGE = 2;
	public const int STATUS_FIRMWARE_MINOR = 3;
	public const int STATUS_COMMAND_COUNTER = 4;
	public const int STATUS_BUTTONS = 7;
	public const int STATUS_PCB_LEDS = 8;
	public const int STATUS_BATTERY = 11;
	public const int STATUS_LIM_COUNT = 12;
	public const int STATUS_PRESET_COUNT = 13;
	public const int STATUS_SIZE = 16;

	// Brain-button bits of status[STATUS_BUTTONS]; the brain LED bits of status[STATUS_PCB_LEDS]
	// and the CMD_SET_PCB_LED bytes are in the same order.
	public const byte BUTTON_BLUE = 0x01;
	public const byte BUTTON_RED = 0x02;
	public const byte BUTTON_GREEN = 0x04;
	public const byte BUTTON_YELLOW = 0x08;

	// Modules: 8 channels of 4 spots, one config byte each (PelrolixConfig: 1 servo, 2 LED, 3 roller);
	// CMD_GET_CONFIG_1 answers channels 1-4, CMD_GET_CONFIG_2 channels 5-8.
	public const int MODULE_COUNT = 8;
	public const int CONFIG_SIZE = 32;

	// Servos: one position byte each, 24..232 (128 is the middle; 0 in CMD_SET_SERVO_POS leaves a servo
	// where it is), one LED colour byte each, one status byte each (SERVO_HOLD or SERVO_LIMP).
	public const int SERVO_COUNT = 16;
	public const byte SERVO_MIN = 24;
	public const byte SERVO_MAX = 232;
	public const byte SERVO_MIDDLE = 128;
	public const byte SERVO_LIMP = 0;
	public const byte SERVO_HOLD = 1;

	// Servo LED colour byte: one bit a channel.
	public const byte SERVO_LED_RED = 0x01;
	public const byte SERVO_LED_GREEN = 0x02;
	public const byte SERVO_LED_BLUE = 0x04;

	// RGB LEDs (one a module): two bytes each, low = red | green << 4, high = blue | fade seconds << 4.
	public const int RGB_LED_MAX_FADE = 7;

	// CMD_SET_MOTORS: direction left, direction right, speed left, speed right.
	public const byte MOTOR_STOP = 0;
	public const byte MOTOR_FORWARD = 1;
	public const byte MOTOR_BACKWARD = 2;

	// Stored motions: CMD_GET_LIM_INFO answers number, duration, name; LIM number 0 records into a new slot.
	public const int LIM_NAME_LENGTH = 15;
	public const float LIM_DURATION_UNIT = 0.25f;
	public const byte PRESET_AWAKE = 0;

	private const float POSITION_READ_INTERVAL = 0.2f;
	private const float CONFIG_CHECK_INTERVAL = 2.0f;

	public static BluetoothLE instance;

	public int robotType = BLEAPP_ROBOT_TYPE.ROBOT_TYPE_SIMULATOR;
	public byte[] config = new byte[CONFIG_SIZE];
	public byte[] status = new byte[STATUS_SIZE];
	public bool config0flag;
	public float[] actualPos = new float[SERVO_COUNT];

	public bool meccaBlueButton;
	public bool meccaGreenButton;
	public bool meccaRedButton;
	public bool meccaYellowButton;

	public byte motorOutputSpeed = 255;
	public bool waitingForSequenceFeedback;

	public Action<List<string>> deviceFoundCallback;
	public Action<string> connectDataCallback;
	public Action<string> disconnectCallback;
	public Action<byte[]> resultsCallback;
	public Action<byte, float, string> getLIMInfoCallback;
	public Action getServoPosCallback;
	public Action<bool, bool, bool, bool> OnMeccaBrainButtonsChanged;

	private List<string> m_deviceNames = new List<string>();
	private List<string> m_deviceAddresses = new List<string>();
	private string m_deviceName;
	private bool m_connecting;
	private bool m_connected;
	private bool m_connectData;
	private bool m_gotStatus;
	private bool m_gotConfig1;
	private bool m_gotConfig2;

	private bool m_motorState;
	private bool m_updateState;
	private bool m_writeState;
	private float m_batteryLevel = -1.0f;

	// The app's servo frame: written to the robot while the update state is on.
	private byte[] m_servoPos = new byte[SERVO_COUNT];
	private byte[] m_servoLED = new byte[SERVO_COUNT];
	private bool m_servoPosChanged;
	private bool m_servoLEDChanged;
	private float m_nextPositionRead;

	private bool m_configCheckPending;
	private float m_nextConfigCheck;

	void Awake()
	{
		instance = this;
		for (int i = 0; i < SERVO_COUNT; i++)
		{
			m_servoPos[i] = SERVO_MIDDLE;
		}
	}

	/// <summary>
	/// Hands on what the radio received, then streams the app's servo frame: changed positions and
	/// colours while the update state is on; positions are read back while the write state is off
	/// and someone waits for them.
	/// </summary>
	void Update()
	{
		RadioEvent radioEvent;
		while (RadioPlugin.Receive(out radioEvent))
		{
			switch (radioEvent.kind)
			{
			case RadioEvent.KIND.FOUND:
				DeviceFound(radioEvent.name, radioEvent.address);
				break;
			case RadioEvent.KIND.CONNECTED:
				LinkConnected(radioEvent.name);
				break;
			case RadioEvent.KIND.DISCONNECTED:
				LinkDisconnected(radioEvent.name);
				break;
			case RadioEvent.KIND.DATA:
				Received(radioEvent.data);
				break;
			}
		}

		if (!IsDeviceConnected() || !m_updateState)
		{
			return;
		}

		if (m_servoPosChanged)
		{
			writeServoPositions();
		}
		if (m_servoLEDChanged)
		{
			m_servoLEDChanged = false;
			Write(CMD_SET_SERVO_LED, m_servoLED);
		}
		if (!m_writeState && null != getServoPosCallback && Time.time >= m_nextPositionRead)
		{
			m_nextPositionRead = Time.time + POSITION_READ_INTERVAL;
			Write(CMD_GET_SERVO_POS, null);
		}
	}

	private void DeviceFound(string name, string address)
	{
		if (m_deviceAddresses.Contains(address))
		{
			return;
		}
		m_deviceNames.Add(name);
		m_deviceAddresses.Add(address);
		if (null != deviceFoundCallback)
		{
			deviceFoundCallback(m_deviceNames);
		}
	}

	private void LinkConnected(string name)
	{
		m_connecting = false;
		m_connected = true;
		m_deviceName = name;
		m_gotStatus = m_gotConfig1 = m_gotConfig2 = false;
		Write(CMD_STATUS, null);
		Write(CMD_GET_CONFIG_1, null);
		Write(CMD_GET_CONFIG_2, null);
		Write(CMD_GET_SERVO_POS, null);
	}

	private void LinkDisconnected(string name)
	{
		bool wasLinked = m_connected || m_connecting;
		ClearRobotState();
		if (wasLinked && null != disconnectCallback)
		{
			disconnectCallback(name);
		}
	}

	private void ClearRobotState()
	{
		m_connecting = false;
		m_connected = false;
		m_connectData = false;
		m_configCheckPending = false;
		config0flag = false;
		robotType = BLEAPP_ROBOT_TYPE.ROBOT_TYPE_SIMULATOR;
		m_batteryLevel = -1.0f;
		Array.Clear(status, 0, status.Length);
		meccaBlueButton = meccaGreenButton = meccaRedButton = meccaYellowButton = false;
	}

	private void Received(byte[] data)
	{
		if (null != resultsCallback)
		{
			resultsCallback(data);
		}

		switch (data[0])
		{
		case CMD_STATUS:
			Array.Copy(data, 1, status, 0, STATUS_SIZE);
			robotType = status[STATUS_ROBOT_TYPE];
			setBatteryLevel();
			ReadButtons(status[STATUS_BUTTONS]);
			m_gotStatus = true;
			break;
		case CMD_GET_CONFIG_1:
			Array.Copy(data, 1, config, 0, CONFIG_SIZE / 2);
			m_gotConfig1 = true;
			break;
		case CMD_GET_CONFIG_2:
			Array.Copy(data, 1, config, CONFIG_SIZE / 2, CONFIG_SIZE / 2);
			m_gotConfig2 = true;
			if (m_configCheckPending)
			{
				// A fresh module read asked for by CheckForConfigError: check it the app's way.
				m_configCheckPending = false;
				m_nextConfigCheck = Time.time + CONFIG_CHECK_INTERVAL;
				if (null != ErrorManager.instance)
				{
					ErrorManager.instance.CheckForComponentError();
				}
			}
			break;
		case CMD_GET_SERVO_POS:
			for (int i = 0; i < SERVO_COUNT; i++)
			{
				actualPos[i] = data[1 + i];
			}
			if (null != getServoPosCallback)
			{
				getServoPosCallback();
			}
			break;
		case CMD_GET_LIM_INFO:
			if (null != getLIMInfoCallback)
			{
				getLIMInfoCallback(data[1], data[2] * LIM_DURATION_UNIT, ReadName(data, 3, LIM_NAME_LENGTH));
			}
			break;
		}

		if (m_connected && !m_connectData && m_gotStatus && m_gotConfig1 && m_gotConfig2)
		{
			// Status and modules are in: the robot is ready for the pages.
			m_connectData = true;
			config0flag = true;
			m_servoPosChanged = m_servoLEDChanged = false;
			if (null != connectDataCallback)
			{
				connectDataCallback(m_deviceName);
			}
		}
	}

	private void ReadButtons(byte buttons)
	{
		bool blue = (buttons & BUTTON_BLUE) != 0;
		bool red = (buttons & BUTTON_RED) != 0;
		bool green = (buttons & BUTTON_GREEN) != 0;
		bool yellow = (buttons & BUTTON_YELLOW) != 0;
		// The handler is told which buttons changed (pressed or released); it reads their states from
		// the meccaXButton fields.
		bool blueChanged = blue != meccaBlueButton, redChanged = red != meccaRedButton;
		bool greenChanged = green != meccaGreenButton, yellowChanged = yellow != meccaYellowButton;

		meccaBlueButton = blue;
		meccaRedButton = red;
		meccaGreenButton = green;
		meccaYellowButton = yellow;

		if ((blueChanged || redChanged || greenChanged || yellowChanged) && null != OnMeccaBrainButtonsChanged)
		{
			OnMeccaBrainButtonsChanged(blueChanged, redChanged, greenChanged, yellowChanged);
		}
	}

	private static string ReadName(byte[] data, int start, int length)
	{
		string name = string.Empty;
		for (int i = start; i < start + length && i < data.Length && data[i] != 0; i++)
		{
			name += (char)data[i];
		}
		return name;
	}

	public static void WriteName(byte[] packet, int start, int length, string name)
	{
		for (int i = 0; i < length && i < name.Length && start + i < packet.Length; i++)
		{
			packet[start + i] = (byte)(name[i] < 128 ? name[i] : '?');
		}
	}

	/// <summary>
	/// Sends one command: its number, then the data bytes (at most PACKET_SIZE - 1), zero padded.
	/// </summary>
	private void Write(byte command, byte[] data)
	{
		byte[] packet = new byte[PACKET_SIZE];
		packet[0] = command;
		if (null != data)
		{
			Array.Copy(data, 0, packet, 1, Math.Min(data.Length, PACKET_SIZE - 1));
		}
		RadioPlugin.Write(packet);
	}

	public void Scan()
	{
		m_deviceNames.Clear();
		m_deviceAddresses.Clear();
		RadioPlugin.StartScan();
	}

	public void StopScan()
	{
		RadioPlugin.StopScan();
	}

	/// <summary>
	/// index is the robot's place in the list deviceFoundCallback reported.
	/// </summary>
	public void Connect(int index)
	{
		if (m_connected || m_connecting || index < 0 || index >= m_deviceAddresses.Count)
		{
			return;
		}
		m_connecting = true;
		RadioPlugin.Connect(m_deviceAddresses[index]);
	}

	public void Disconnect()
	{
		if (m_connected || m_connecting)
		{
			RadioPlugin.Disconnect();
		}
	}

	/// <summary>
	/// Drops the link if there is one and forgets the robot, practice robot included.
	/// </summary>
	public void DisconnectForTutorial()
	{
		if (m_connected || m_connecting)
		{
			Disconnect();
		}
		else
		{
			ClearRobotState();
		}
	}

	public bool getConnecting()
	{
		return m_connecting;
	}

	public bool getConnectState()
	{
		return m_connected;
	}

	public bool getConnectDataState()
	{
		return m_connectData;
	}

	public bool IsDeviceConnected()
	{
		return m_connected && m_connectData;
	}

	public void setRobotType(PelrolixConfig.MODEL model)
	{
		robotType = (int)model;
	}

	public bool IsDrone()
	{
		return robotType == (int)ROBOT_TYPE.DRONE || robotType == (int)ROBOT_TYPE.G16DRONE;
	}

	/// <summary>
	/// Reads the modules again, at most every CONFIG_CHECK_INTERVAL seconds; when they arrive
	/// ErrorManager checks them, which closes the module error once they fit.
	/// </summary>
	public void CheckForConfigError()
	{
		if (!IsDeviceConnected() || m_configCheckPending || Time.time < m_nextConfigCheck)
		{
			return;
		}
		m_configCheckPending = true;
		Write(CMD_GET_CONFIG_1, null);
		Write(CMD_GET_CONFIG_2, null);
	}

	/// <summary>
	/// Battery bars 0..5 from the last status; negative while no robot has reported.
	/// </summary>
	public float getBatteryLevel()
	{
		return m_batteryLevel;
	}

	public void setBatteryLevel()
	{
		m_batteryLevel = status[STATUS_BATTERY];
	}

	public bool getMotorState()
	{
		return m_motorState;
	}

	/// <summary>
	/// Motors on: the robot's servos hold their positions; off: they go limp and can be moved by hand.
	/// </summary>
	public void setMotorState(bool state)
	{
		m_motorState = state;
		if (IsDeviceConnected())
		{
			byte[] servoStatus = new byte[SERVO_COUNT];
			for (int i = 0; i < SERVO_COUNT; i++)
			{
				servoStatus[i] = state ? SERVO_HOLD : SERVO_LIMP;
			}
			Write(CMD_SET_SERVO_STATUS, servoStatus);
		}
	}

	public bool getUpdateState()
	{
		return m_updateState;
	}

	/// <summary>
	/// Update on: the app's servo changes stream to the robot (off while the robot plays a stored motion).
	/// </summary>
	public void setUpdateState(bool state)
	{
		m_updateState = state;
	}

	public bool getWriteState()
	{
		return m_writeState;
	}

	/// <summary>
	/// Write on: the servo positions are the app's; off: they are read back from the robot for
	/// getServoPosCallback. writeAll sends the app's whole servo frame again at the next update.
	/// </summary>
	public void setWriteState(bool state, bool writeAll = false)
	{
		m_writeState = state;
		if (writeAll)
		{
			m_servoPosChanged = true;
			m_servoLEDChanged = true;
		}
	}

	public void setServoPosition(int index, byte position)
	{
		if (m_servoPos[index] != position)
		{
			m_servoPos[index] = position;
			m_servoPosChanged = true;
		}
	}

	public void setServoLED(int index, byte color)
	{
		if (m_servoLED[index] != color)
		{
			m_servoLED[index] = color;
			m_servoLEDChanged = true;
		}
	}

	/// <summary>
	/// Sends the app's servo positions now, whatever the update state.
	/// </summary>
	public void writeServoPositions()
	{
		m_servoPosChanged = false;
		if (IsDeviceConnected())
		{
			Write(CMD_SET_SERVO_POS, m_servoPos);
		}
	}

	/// <summary>
	/// Sends a raw command (the first byte is the command number); every answer the robot sends
	/// goes to resultsCallback.
	/// </summary>
	public void SendCommand(byte[] command)
	{
		if (!m_connected || null == command || command.Length == 0)
		{
			return;
		}
		byte[] data = new byte[command.Length - 1];
		Array.Copy(command, 1, data, 0, data.Length);
		Write(command[0], data);
	}

	public void getLIMInfo(byte lim)
	{
		SendIfConnected(CMD_GET_LIM_INFO, new byte[] { lim });
	}

	public void playLIM(byte lim)
	{
		SendIfConnected(CMD_PLAY_LIM, new byte[] { lim });
	}

	public void recordLIM(byte lim)
	{
		SendIfConnected(CMD_RECORD_LIM, new byte[] { lim });
	}

	public void deleteLIM(byte lim)
	{
		SendIfConnected(CMD_DELETE_LIM, new byte[] { lim });
	}

	public void changeLIMName(byte lim, string name)
	{
		byte[] data = new byte[2 + LIM_NAME_LENGTH];
		data[0] = lim;
		WriteName(data, 2, LIM_NAME_LENGTH, name);
		SendIfConnected(CMD_CHANGE_LIM_NAME, data);
	}

	public void playPreset(byte preset, byte sub = 0)
	{
		SendIfConnected(CMD_PLAY_PRESET, new byte[] { preset, sub });
	}

	/// <summary>
	/// Wakes the robot for the tutorial's intro: it plays its awake preset.
	/// </summary>
	public void SendAwake()
	{
		playPreset(PRESET_AWAKE);
	}

	private void SendIfConnected(byte command, byte[] data)
	{
		if (IsDeviceConnected())
		{
			Write(command, data);
		}
	}
}
