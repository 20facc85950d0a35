using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OutputMotorEditor : NodeEditor
{
    public Button quitButton;

    OutputMotor manager;

    List<OutputMotorInput> inputs;

    #region External_Variables
    [SerializeField]
    BBSpeedToggle speedToggle;

    [SerializeField]
    BBTimerDisplay timer;

    #endregion External_Variables

    public OutputMotor Manager
    {
        get { return manager; }
        set
        {
            manager = value;
            if (manager != null)
            {
                SetToPreviousData();
            }
        }
    }

    void Awake()
    {
        quitButton.onClick.AddListener(CloseWindow);
        inputs = new List<OutputMotorInput>();

        // Inputs are added as MotorRight and then MotorLeft, so Motors[0] binds to the right input
        // and Motors[1] to the left.
        OutputMotorInput leftInput = transform.SearchForChild("MotorRight").GetComponent<OutputMotorInput>();
        if (leftInput != null)
        {
            inputs.Add(leftInput);
        }

		leftInput = transform.SearchForChild("MotorLeft").GetComponent<OutputMotorInput>();
        if (leftInput != null)
        {
            inputs.Add(leftInput);
        }

    }

    void CloseWindow()
    {
        if (sfxManager.instance != null)
        {
            sfxManager.instance.defaultButton.Play();
        }
        // Directions are not saved here because the sliders write them to the motors as they
        // change.
        SetMotorSpeeds();
        SetMotorDuration();
        buildBehavior.activeEditorPanel = null;
    }

    void SetMotorDuration()
    {
        for (int i = 0; i < manager.Motors.Count; i++)
        {
            // Every motor gets the same total, for example 2 minutes and 5 seconds gives 125.
            manager.Motors[i].durationInSeconds = timer.GetSecondsValue() + (timer.GetMinutesValue() * 60);
        }
    }

    void SetMotorSpeeds()
    {
        for (int i = 0; i < manager.Motors.Count; i++)
        {
            // Every motor gets the toggle's integer speed, so a fractional speed such as the 0.10
            // default is replaced by a whole number.
            manager.Motors[i].Speed = speedToggle.GetSpeedInt();
        }
    }

    void SetToPreviousData()
    {
        for (int i = 0; i < manager.Motors.Count; i++)
        {
            // Motors beyond the number of inputs are left without a slider.
            if (i < inputs.Count)
            {
                inputs[i].MotorSet(manager.Motors[i]);
            }
        }

        // This reads Motors[0], so at least one motor is required. The int cast truncates, for
        // example 0.10 becomes 0.
        speedToggle.SetToSpeed((int)manager.Motors[0].Speed);

        SetTimerDisplayToMotorDuration();
    }
    void SetTimerDisplayToMotorDuration()
    {
        int minutes = manager.Motors[0].durationInSeconds / 60;
        int seconds = manager.Motors[0].durationInSeconds % 60;

        // The "00" format pads to two digits, for example 125 seconds shows as "02" and "05".
        timer.SetMinutesDisplay(minutes.ToString("00"));
        timer.SetSecondsDisplay(seconds.ToString("00"));

    }


}
