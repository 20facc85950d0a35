/*
 * Forwards preset and LIM commands to a BluetoothLE link, and sets its write, update and motor
 * states when this component is enabled or disabled.
 */
using UnityEngine;

public class Playback : MonoBehaviour
{
	public BluetoothLE BLE;
    public bool motorState = true;

    void OnEnable()
	{
		if (BLE != null)
		{
			BLE.setWriteState(false);
			BLE.setUpdateState(true);
            BLE.setMotorState(motorState);
		}
    }

    void OnDisable()
	{
		if (BLE != null)
		{
            BLE.setMotorState(false);
        }
    }

    public void playPreset(int Preset_Number)
	{
		// Splits the number by decimal hundreds, e.g. 305 gives play byte 3 and load byte 5.
		byte PlayByte = (byte)(Preset_Number / 100);
		byte LoadByte = (byte)(Preset_Number % 100);
		// Presets are not sent when the link reports a drone.
		if (!BLE.IsDrone())
        {
            BLE.playPreset(PlayByte, LoadByte);
            Debug.Log("playPreset: " + PlayByte + ", " + LoadByte);
        }
    }

    public void recordLIM(int LIM_Number)
    {
        BLE.recordLIM((byte)LIM_Number);
        Debug.Log("recordLIM: " + LIM_Number);
    }

    public void playLIM(int LIM_Number)
    {
        BLE.playLIM((byte)LIM_Number);
        Debug.Log("playLIM: " + LIM_Number);
    }
}
