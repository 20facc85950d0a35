/*
 * Binds a slider to one motor's direction. MotorSet points it at a motor and moves the slider to
 * the direction's integer value. Each slider change plays a sound and writes the slider value back
 * as the direction.
 */
using UnityEngine;
using UnityEngine.UI;


public class OutputMotorInput : MonoBehaviour
{
    [SerializeField]
    Slider motorSlider;



    /// <summary>
    /// Until MotorSet is called, slider changes go to this private instance, which no node holds.
    /// </summary>
    OutputMotor.Motor Motor = new OutputMotor.Motor();

    public void MotorSet(OutputMotor.Motor Motor)
    {
        this.Motor = Motor;
        MotorUISet(Motor.Direction);
    }

    public void OnSliderChange()
    {
        if (sfxManager.instance != null)
        {
            sfxManager.instance.soundList[15].Play();
        }
		// The slider value is truncated to an int and cast to DIRECTION, so the slider's range has
		// to match the enum's numeric values.
		Motor.Direction = (RollerComponent.DIRECTION)((int)motorSlider.value);
    }

    void MotorUISet(RollerComponent.DIRECTION direction)
    {
        motorSlider.value = (int)direction;
    }

}
