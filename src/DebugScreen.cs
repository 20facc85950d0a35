/*
 * A hex command console for a Bluetooth LE device. Keypad presses build an entry of two-digit hex
 * bytes separated by double spaces. convert parses that entry into the shared 20-byte command
 * array, and enter then either sends the array through BLE or, while recording, appends the text
 * to a buffer. Replies arrive through the resultsCallback set in Start and are shown as hex in a
 * rolling display of at most nine lines. During playback, Update steps through the buffer about
 * ten times a second, sending lines with a nonzero first byte and treating first-byte-zero lines
 * as pause or loop instructions. Record and play each refuse to act while the other is active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using UnityEngine.UI;

public class DebugScreen : MonoBehaviour
{
	private const int framesPerSecond = 10;
	
	public BluetoothLE BLE;
	public Text Display;
	public Text Entry;
	public Text Hint;

	private Button btn;
	
	public GameObject recordOn;
	public GameObject recordOff;

	public GameObject playOn;
	public GameObject playOff;

	/// <summary>
	/// Formatted display lines, oldest first; outputString keeps at most nine.
	/// </summary>
	private List<string> output = new List<string>();
	/// <summary>
	/// Shared parse target written by convert, which zeroes all 20 bytes first, so bytes past the
	/// entered ones read as zero.
	/// </summary>
	private byte[] command = new byte[20];

	/// <summary>
	/// Indexed by the first entered byte: setHintText shows hints[command[0]], so entry n describes
	/// command code n.
	/// </summary>
	private string[] hints = {
		"LogicCommand\nPause = 00 00 SixteenthsOfASecond\nLoop = 00 01 PreviousCommands Iterations\nNote: these commands are not sent to the robot, they are for scripting",
		"MeccaBrain Status\nRobotType  FirmwareVersion  LanguageVersion  00  CommandCounter  MoodStatus  UserLevel  ButtonStatus  PCBLEDStatus  MotorCurrDetect  SmartCurrDetect BatteryLevel  NumberOfLIMs  NumberOfPresets  00  ErrorCode",
		"Get Ext Hardware Config 1\nCH1_SpotA  CH1_SpotB  CH1_SpotC  CH1_SpotD  CH2_SpotA  CH2_SpotB  CH2_SpotC  CH2_SpotD  CH3_SpotA  CH3_SpotB  CH3_SpotC  CH3_SpotD  CH4_SpotA  CH4_SpotB  CH4_SpotC  CH4_SpotD",
		"Get Ext Hardware Config 2\nCH5_SpotA  CH5_SpotB  CH5_SpotC  CH5_SpotD  CH6_SpotA  CH6_SpotB  CH6_SpotC  CH6_SpotD  CH7_SpotA  CH7_SpotB  CH7_SpotC  CH7_SpotD  CH8_SpotA  CH8_SpotB  CH8_SpotC  CH8_SpotD",
		"Set Ext Hardware Config 1\nCH1_SpotA  CH1_SpotB  CH1_SpotC  CH1_SpotD  CH2_SpotA  CH2_SpotB  CH2_SpotC  CH2_SpotD  CH3_SpotA  CH3_SpotB  CH3_SpotC  CH3_SpotD  CH4_SpotA  CH4_SpotB  CH4_SpotC  CH4_SpotD",
		"Set Ext Hardware Config 2\nCH5_SpotA  CH5_SpotB  CH5_SpotC  CH5_SpotD  CH6_SpotA  CH6_SpotB  CH6_SpotC  CH6_SpotD  CH7_SpotA  CH7_SpotB  CH7_SpotC  CH7_SpotD  CH8_SpotA  CH8_SpotB  CH8_SpotC  CH8_SpotD",
		"Set PelroLix Name\nChar1  Char2  Char3  Char4  Char5  Char6  Char7  Char8  Char9  Char10  Char11  Char12  Char13  Char14  Char15  Char16",
		"Get PelroLix Name\nChar1  Char2  Char3  Char4  Char5  Char6  Char7  Char8  Char9  Char10  Char11  Char12  Char13  Char14  Char15  Char16",
		"Set Servo Positions\nServoPos1  ServoPos2  ServoPos3  ServoPos4  ServoPos5  ServoPos6  ServoPos7  ServoPos8  ServoPos9  ServoPos10  ServoPos11  ServoPos12  ServoPos13  ServoPos14  ServoPos15  ServoPos16",
		"Get Servo Positions\nServoPos1  ServoPos2  ServoPos3  ServoPos4  ServoPos5  ServoPos6  ServoPos7  ServoPos8  ServoPos9  ServoPos10  ServoPos11  ServoPos12  ServoPos13  ServoPos14  ServoPos15  ServoPos16",
		"Get Servo Status\nServoStatus1  ServoStatus2  ServoStatus3  ServoStatus4  ServoStatus5  ServoStatus6  ServoStatus7  ServoStatus8  ServoStatus9  ServoStatus10  ServoStatus11  ServoStatus12  ServoStatus13  ServoStatus14  ServoStatus15  ServoStatus16",
		"Set Servo Status\nServoStatus1  ServoStatus2  ServoStatus3  ServoStatus4  ServoStatus5  ServoStatus6  ServoStatus7  ServoStatus8  ServoStatus9  ServoStatus10  ServoStatus11  ServoStatus12  ServoStatus13  ServoStatus14  ServoStatus15  ServoStatus16",
		"Set Servo LED\nLEDColor1  LEDColor2  LEDColor3  LEDColor4  LEDColor5  LEDColor6  LEDColor7  LEDColor8  LEDColor9  LEDColor10  LEDColor11  LEDColor12  LEDColor13  LEDColor14  LEDColor15  LEDColor16",
		"Set Motor Values\nMotorDir1  MotorDir2  MotorPWM1  MotorPWM2  Motor1CurrentLimit  Motor2CurrentLimit",
		"Get Motor Values\nMotorDir1  MotorDir2  MotorPWM1  MotorPWM2  Motor1CurrentLimit  Motor2CurrentLimit",
		"Get RGB LED Color 1\nLED1ColorLo  LED1ColorHi  LED2ColorLo  LED2ColorHi  LED3ColorLo  LED3ColorHi  LED4ColorLo  LED4ColorHi  LED5ColorLo  LED5ColorHi  LED6ColorLo  LED6ColorHi  LED7ColorLo  LED7ColorHi  LED8ColorLo  LED8ColorHi",
		"Get RGB LED Color 2\nLED9ColorLo  LED9ColorHi  LED10ColorLo  LED10ColorHi  LED11ColorLo  LED11ColorHi  LED12ColorLo  LED12ColorHi  LED13ColorLo  LED13ColorHi  LED14ColorLo  LED14ColorHi  LED15ColorLo  LED15ColorHi  LED16ColorLo  LED16ColorHi",
		"Set RGB LED Color 1\nLED1ColorLo  LED1ColorHi  LED2ColorLo  LED2ColorHi  LED3ColorLo  LED3ColorHi  LED4ColorLo  LED4ColorHi  LED5ColorLo  LED5ColorHi  LED6ColorLo  LED6ColorHi  LED7ColorLo  LED7ColorHi  LED8ColorLo  LED8ColorHi",
		"Set RGB LED Color 2\nLED9ColorLo  LED9ColorHi  LED10ColorLo  LED10ColorHi  LED11ColorLo  LED11ColorHi  LED12ColorLo  LED12ColorHi  LED13ColorLo  LED13ColorHi  LED14ColorLo  LED14ColorHi  LED15ColorLo  LED15ColorHi  LED16ColorLo  LED16ColorHi",
		"Get LIM Command Info\nLIMNumber  LIMDuration  NameChar1  NameChar2  NameChar3  NameChar4  NameChar5  NameChar6  NameChar7  NameChar8  NameChar9  NameChar10  NameChar11  NameChar12  NameChar13  NameChar14  NameChar15",
		"Change LIM Command Name\nLIMNumber  LIMStatus  NameChar1  NameChar2  NameChar3  NameChar4  NameChar5  NameChar6  NameChar7  NameChar8  NameChar9  NameChar10  NameChar11  NameChar12  NameChar13  NameChar14  NameChar15",
		"Play LIM Command\nLIMNumber  LIMStatus  NameChar1  NameChar2  NameChar3  NameChar4  NameChar5  NameChar6  NameChar7  NameChar8  NameChar9  NameChar10  NameChar11  NameChar12  NameChar13  NameChar14  NameChar15",
		"Record LIM Command\nLIMNumber",
		"Delete LIM Command\nLIMNumber  LIMStatus  NameChar1  NameChar2  NameChar3  NameChar4  NameChar5  NameChar6  NameChar7  NameChar8  NameChar9  NameChar10  NameChar11  NameChar12  NameChar13  NameChar14  NameChar15",
		"Get Preset Command Info\nPresetAnimNumber  PresetAnimDuration  NameChar1  NameChar2  NameChar3  NameChar4  NameChar5  NameChar6  NameChar7  NameChar8  NameChar9  NameChar10  NameChar11  NameChar12  NameChar13  NameChar14  NameChar15",
		"Play Preset Animation\nPresetAnimNumber  PresetSubNumber  NameChar1  NameChar2  NameChar3  NameChar4  NameChar5  NameChar6  NameChar7  NameChar8  NameChar9  NameChar10  NameChar11  NameChar12  NameChar13  NameChar14  NameChar15",
		"Send PIN Number\nReturnByte4  ReturnByte3  ReturnByte2  ReturnByte1",
		"Set Time and Date\nHoursTensDigit  HoursOnesDigit  MinuteTensDigit  MinuteOnesDigit  AM[0]PM[1]  00  DateMonth[1-12]  DateDay[1-31]  YearThousands  YearHundreds  YearTens  YearOnes",
		"Set PCB LED\nBlueLED[0/1]  RedLED[0/1]  GreenLED[0/1]  YellowLED[0/1]",
		"Get Time and Date\nHoursTensDigit  HoursOnesDigit  MinuteTensDigit  MinuteOnesDigit  AM[0]PM[1]  00  DateMonth[1-12]  DateDay[1-31]  YearThousands  YearHundreds  YearTens  YearOnes",
		"GetServoLED\nLEDColor1  LEDColor2  LEDColor3  LEDColor4  LEDColor5  LEDColor6  LEDColor7  LEDColor8  LEDColor9  LEDColor10  LEDColor11  LEDColor12  LEDColor13  LEDColor14  LEDColor15  LEDColor16"
	};

	/// <summary>
	/// Recorded entry strings in the typed double-space format, replayed one line per step by
	/// Update.
	/// </summary>
	private List<string> buffer = new List<string>();
	/// <summary>
	/// Time between playback steps, in seconds (0.1).
	/// </summary>
	private float updateInterval = 1.0F / 10.0F;

	void Start()
	{
		Display.text = string.Empty;
		Entry.text = string.Empty;
		Hint.text = string.Empty;
		
		if (null != BLE)
		{
			BLE.resultsCallback = results;
		}

		// Play starts disabled because nothing is recorded yet; recordPressed enables it when
		// recording stops with a nonempty buffer.
		btn = (Button)playOff.GetComponent("Button");
		btn.interactable = false;
	}

	/// <summary>
	/// Index into buffer of the line the next playback step parses.
	/// </summary>
	private int commandLine;
	/// <summary>
	/// Remaining loop passes; 0 means no loop is in progress.
	/// </summary>
	private int commandIterations;
	/// <summary>
	/// Realtime at which the current pause ends; 0 means no pause is armed.
	/// </summary>
	private float commandTimer;

	private float lastInterval;
	void Update()
	{
		// realtimeSinceStartup keeps playback pacing independent of Time.timeScale.
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval)
		{
			if (null != playOn && playOn.activeSelf)
			{
				// The current line is reparsed on every step, including each step spent waiting in
				// a pause.
				convert(buffer[commandLine]);
				
				// A nonzero first byte is a device command: it is echoed and sent, and the cursor
				// advances. Reaching the end calls playPressed, which switches playback off.
				if (null != BLE && command[0] != 0)
				{
					outputString(buffer[commandLine], true);
					BLE.SendCommand(command);
					Debug.Log("Debug Playback: " + buffer[commandLine]);
					if (++commandLine >= buffer.Count)
					{
						playPressed();
					}
				}
				else if (command[1] == 0)
				{
					// The first step arms the timer using byte 2 in sixteenths of a second. For
					// example, 00 00 20 gives 0x20 = 32, so 2 seconds. Later steps wait until that
					// time has passed.
					if (commandTimer == 0)
					{
						Debug.Log("Debug Pause: " + (command[2] / 16.0F) + " seconds");
						commandTimer = timeNow + (command[2] / 16.0F);
					}
					else if (timeNow >= commandTimer)
					{
						commandTimer = 0;
						if (++commandLine >= buffer.Count)
						{
							playPressed();
						}
					}
				}
				else if (command[1] == 1)
				{
					// A value of 1 means the last pass has just finished, so the loop line is
					// passed over.
					if (commandIterations == 1)
					{
						commandIterations = 0;
						if (++commandLine >= buffer.Count)
						{
							playPressed();
						}
					}
					else
					{
						commandLine = Mathf.Clamp(commandLine - command[2], 0, buffer.Count - 1);
						// With byte 3 equal to 0 or 1 the counter ends at 1 on the next pass,
						// so the block repeats once; byte 3 of 3 gives three extra passes.
						commandIterations = commandIterations == 0 ? Mathf.Max(command[3], 1) : (commandIterations - 1);
						Debug.Log("Debug Loop: " + commandIterations + " more iteration(s) of " + command[2] + " previous commands");
					}
				}
				else if (++commandLine >= buffer.Count)
				{
					playPressed();
				}
			}
			
			// Only updated when a step runs, so steps stay at least updateInterval apart.
			lastInterval = timeNow;
		}
	}

	void OnDestroy()
	{
		if (null != BLE)
		{
			// Unregisters so BLE no longer calls results on this destroyed component.
			BLE.resultsCallback = null;
		}
	}
	
	/// <summary>
	/// Ignored during playback. Each byte takes four characters (two digits plus separator), so the
	/// 72-character cap holds 18 bytes.
	/// </summary>
	public void keypress(string key)
	{
		if (playOn.activeSelf)
		{
			return;
		}
		
		if (Entry.text.Length < 18 * 4)
		{
			if (Entry.text.Length == 0)
			{
				Hint.text = string.Empty;
			}

			Entry.text += key;
			
			// Completing the first byte reveals the hint for that command code.
			if (Entry.text.Length == 2)
			{
				setHintText();
			}
			
			// Adds the double-space separator after each second digit. For example, "0" becomes
			// "01", then "01  " with length 4.
			if (Entry.text.Length % 4 == 2)
			{
				Entry.text += "  ";
			}
		}
	}

	public void backspace()
	{
		if (playOn.activeSelf)
		{
			return;
		}

		char[] delimiters = {' '};
		if (Entry.text.Length > 0)
		{
			// Drops the trailing separator before removing a digit, so "01  " becomes "01" and
			// then "0".
			Entry.text = Entry.text.TrimEnd(delimiters);
			
			if (Entry.text.Length > 0)
			{
				Entry.text = Entry.text.Substring(0, Entry.text.Length - 1);
			}
		}
		
		// The hint is cleared once no complete first byte remains.
		if (Entry.text.Length < 2)
		{
			Hint.text = string.Empty;
		}
	}

	/// <summary>
	/// Ignored during playback. While recording, text is stored instead of sent; otherwise only a
	/// nonzero first byte is sent, so typed logic commands are just echoed.
	/// </summary>
	public void enter()
	{
		if (playOn.activeSelf)
		{
			return;
		}
	
		convert(Entry.text);
		
		if (Entry.text.Length > 0)
		{
			outputString(Entry.text, true);

			if (recordOn.activeSelf)
			{
				buffer.Add(Entry.text);
			}
			else if (null != BLE && command[0] != 0)
			{
				BLE.SendCommand(command);
			}
		}

		Entry.text = string.Empty;
	}
	
	/// <summary>
	/// Splits on double spaces and parses each nonempty piece as hex into consecutive bytes. For
	/// example, "0A  1F  " gives 0A, 1F and then zeros, with the trailing empty piece skipped.
	/// </summary>
	private void convert(string text)
	{
		string[] delimiter = {"  "};
		
		int i = 0;
		for (i = 0; i < 20; i++)
		{
			command[i] = 0;
		}
	
		string[] subStrings = text.Split(delimiter, System.StringSplitOptions.None);
	
		i = 0;
		foreach (string subString in subStrings)
		{
			if (subString.Length > 0)
			{
				command[i++] = (byte)(int.Parse(subString, System.Globalization.NumberStyles.HexNumber));
			}
		}
	}

	private void setHintText()
	{
		// Reuses convert, so this overwrites the shared command array with the partial entry.
		convert(Entry.text);
		byte val = command[0];

		// Codes beyond the table fall back to "Unknown Command".
		Hint.text = (val < hints.Length) ? hints[val] : "Unknown Command";
	}

	public void results(byte[] data)
	{
		// Replies that arrive while this object is inactive are dropped.
		if (!gameObject.activeInHierarchy)
			return;
		
		string text = string.Empty;
		for (int i = 0; i < 18; i++)
		{
			// Each of the first 18 bytes is rendered as two uppercase hex digits followed by a
			// space.
			text += data[i].ToString("X2") + " ";
		}

		outputString(text, false);
	}

	public void outputString(string text, bool input)
	{
		// Colors are RRGGBBAA for rich text: white when idle, reddish while recording, greenish
		// while playing.
		uint colorInt = 0xffffffff;
		
		if (recordOn.activeSelf)
		{
			colorInt = 0xff4f4fff;
		}
		else if (playOn.activeSelf)
		{
			colorInt = 0x4fff4fff;
		}
		
		string color = colorInt.ToString("x8");
		// Collapses the entry's double-space separators to single spaces for display.
		text = text.Replace("  ", " ");

		// Removing before adding keeps the list at nine entries at most.
		if (output.Count > 8)
		{
			output.RemoveAt(0);
		}

		// Lines the user entered get a "> " prefix; device replies have none.
		output.Add("<color=#" + color + ">" + (input ? "> " : string.Empty) + text + "</color>\n");

		// The whole display is rebuilt from the list on every call.
		Display.text = string.Empty;
		foreach (string s in output)
		{
			Display.text += s;
		}
	}

	public void recordPressed()
	{
		if (playOn.activeSelf)
		{
			return;
		}
	
		// Starting a recording clears the display and discards the previous buffer.
		if (!recordOn.activeSelf)
		{
			output.Clear();
			Display.text = string.Empty;
			buffer.Clear();
		}
		
		btn = (Button)playOff.GetComponent("Button");
		// recordOn is read before the toggle, so play is enabled only when this press ends a
		// recording that captured lines.
		btn.interactable = recordOn.activeSelf && buffer.Count > 0;
		
		recordOn.SetActive(!recordOn.activeSelf);
		recordOff.SetActive(!recordOff.activeSelf);
	}

	public void playPressed()
	{
		if (recordOn.activeSelf)
		{
			return;
		}
		
		// Playback always restarts from the first line, whether this press starts or stops it.
		commandLine = 0;
		
		btn = (Button)recordOff.GetComponent("Button");
		// playOn is read before the toggle, so record is disabled when playback starts and
		// re-enabled when it stops.
		btn.interactable = playOn.activeSelf;
		
		playOff.SetActive(!playOff.activeSelf);
		playOn.SetActive(!playOn.activeSelf);
	}
}
