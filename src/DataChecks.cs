using UnityEngine;

/// <summary>
/// Checks the module layout the robot reports over BLE against the layouts this app accepts.
/// </summary>
public class DataChecks {

	/// <summary>
	/// Reads config[0] through config[15] by index, so config must hold at least 16 bytes or this
	/// throws.
	/// </summary>
	public static bool RobotProperlyConfigured()
	{
		bool result = false;
		BluetoothLE ble = BluetoothLE.instance;

		int type = ble.robotType;
		byte[] config = ble.config;
		Debug.Log("robot type: " + type);
		Debug.Log("Config1: " + config[0] + "," + config[1] + "," + config[2] + "," + config[3] + " | " + config[4] + "," + config[5] + "," + config[6] + "," + config[7] + " | " + config[8] + "," + config[9] + "," + config[10] + "," + config[11] + " | " + config[12] + "," + config[13] + "," + config[14] + "," + config[15]);

		// checks on robot type
		if(ble.robotType == (int)BluetoothLE.ERobotType.G15_KS || ble.robotType == (int)BluetoothLE.ERobotType.G16_KS)
		{
			// checks on known good data if this is a KS bot
			if(config[0] == 1 && config[1] ==1 && config[2] == 1 && config[3] ==0 && // head proximity, startbutton, speaker, light
				config[4] == 1 && config[5] ==1 && config[6] == 2 && config[7] ==0 && // body gyros, distance, battery, dc motor
				config[8] == 1 && config[9] ==1 && config[10] == 1 && config[11] ==0 && // left arm light, button, dc motor, servo
				(config[12] == 3 || config[12] == 0) && // right arm does KS/v3 servo (v5 supported as well now, w/ different frame/horn with mounted axle
				(config[13] == 3 || config[13] == 0) && // Right arm/hand can have KS or buildable fingers
				config[14] ==0 && config[15] ==0) // bonus module can have none
			{
				result = true;
			}
		}
		else if(ble.robotType == (int)BluetoothLE.ERobotType.G15_v1 || ble.robotType == (int)BluetoothLE.ERobotType.G16_v1)
		{
			if(config[0] == 1 && config[1] ==1 && config[2] == 0 && config[3] ==0 && // head 
				config[4] == 2 && config[5] ==0 && config[6] == 0 && config[7] ==0 && // body
				config[8] == 1 && config[9] ==1 && config[10] == 0 && config[11] ==0 && // left arm
				(config[12] == 3 || config[12] == 0) && // right arm does KS/v3 servo (v5 supported as well now, w/ different frame/horn with mounted axle
				(config[13] == 3 || config[13] == 0) && // Right arm/hand can have KS or buildable fingers
				config[14] ==0 && config[15] ==0) // bonus module can have none
			{
				result = true;
			}
		}
		else
		{
			// for any other robot type, we'll just check for at least a head
			for(int i = 0; i < config.Length; ++i)
			{
				if(config[i] == 1)
				{
					result = true;
					break;
				}
			}
		}
		
		if(!result)
		{
			Debug.Log("Config1: " + config[0] + "," + config[1] + "," + config[2] + "," + config[3] + " | " + config[4] + "," + config[5] + "," + config[6] + "," + config[7] + " | " + config[8] + "," + config[9] + "," + config[10] + "," + config[11] + " | " + config[12] + "," + config[13] + "," + config[14] + "," + config[15]);
		}
		return result;
	}

}
