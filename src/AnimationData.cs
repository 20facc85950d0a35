/// <summary>
/// Serializable record of one animation: its module layout (eight descriptors), keyframes, the
/// robot type it was made for, and version numbers, where -1 and "None" mean unset. isCompatible
/// compares this data with the connected robot's type and returns true or false.
/// </summary>
[System.Serializable]
public class AnimationData
{
    public ModuleDescriptor[] modules;
    public KeyFrame[] keyframes;
    public int robot=-1;
    public float firmwareNum = -1.0f;
    public float versionNum = -1.0f;
    public string animName = "None";

    public AnimationData()
    {
        modules = new ModuleDescriptor[8];
    }

    public static bool isCompatible(BluetoothLE ble, AnimationData data)
    {
        bool isCompatible = false;
        // Each robot family first accepts its own two types, then falls back to the layout. Wheel
        // robots accept a second module named HEAD or a servo in the first module's third slot.
        // Easy and smorph robots accept an EYES second module or an empty third slot. Any other
        // robot type accepts everything.
        if (ble.robotType == (int)TYPE.WHEEL || ble.robotType == (int)TYPE.WHEEL_V2)
        {
            if (data.robot == (int)TYPE.WHEEL || data.robot == (int)TYPE.WHEEL_V2)
            {
                isCompatible = true;
            }
            else if (data.modules[1].name == "HEAD")
            {
                isCompatible = true;
            }
            else if(data.modules[0].components[2].Equals(COMPONENT.SERVO))
            {
                isCompatible = true;
            }
        }
        else if (ble.robotType == (int)TYPE.EASY || ble.robotType == (int)TYPE.SMORPH)
        {
            if (data.robot == (int)TYPE.EASY || data.robot == (int)TYPE.SMORPH)
            {
                isCompatible = true;
            }
            else if (data.modules[1].name == "EYES")
            {
                isCompatible = true;
            }
            else if(data.modules[0].components[2].Equals(COMPONENT.NONE))
            {
                isCompatible = true;
            }
        }
        else
        {
            isCompatible = true;
        }
        return isCompatible;
    }
}
