/*
 * Lets the user pick a servo angle from a ListBox of values running from min to max in steps of
 * increment, and keeps the chosen value in angle.
 */
using UnityEngine;

public class ServoOutput : MonoBehaviour
{
    [HideInInspector]
    public OutputServoEditor manager;

    [SerializeField]
    private int angle;

    public ListBox angleList;

    public int min = -90;
    public int max = 90;
    public int increment = 5;

    public int Angle
    {
        get { return angle; }
        // Rounds to the nearest step: with a step of 5, 7 becomes 5 and 8 becomes 10.
        set { angle = Mathf.RoundToInt((float)value / (float)increment) * increment; angleList.SetValue(angle); }
    }

    private void Awake()
    {
        // The default range of -90 to 90 in steps of 5 gives 37 options.
        int count = ((max - min) / increment) + 1;
        int[] angleValues = new int[count];
        string[] displayValues = new string[count];

        int value = min;
        for (int i = 0; i < count; i++)
        {
            angleValues[i] = value;
            displayValues[i] = value + "º";
            value += increment;
        }
        angleList.SetOptions(angleValues, displayValues);
        angleList.SetValue(0);
    }
    public void SaveAllData()
    {
        angle = angleList.valueInt;
    }
}
