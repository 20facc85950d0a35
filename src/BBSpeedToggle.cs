using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that steps through the output speeds, wrapping from the fastest back to the slowest,
/// and shows the chosen step (1 for the slowest).
/// </summary>
public class BBSpeedToggle : MonoBehaviour
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private Text speedText;

    // The speed settings buildBehavior maps to servo steps and motor outputs, slowest first.
    [SerializeField]
    private int[] speeds = new int[] { 5, 25, 45, 70, 90 };

    private int selectedIndex = 0;

    void Awake()
    {
        button.onClick.AddListener(NextSpeed);
        ShowSpeed();
    }

    public int GetSpeedInt()
    {
        return speeds[selectedIndex];
    }

    /// <summary>
    /// Shows the setting nearest to speed, so a value saved off the steps (such as a new servo
    /// node's 50) shows as the closest one.
    /// </summary>
    public void SetToSpeed(int speed)
    {
        selectedIndex = 0;
        for (int i = 1; i < speeds.Length; i++)
        {
            if (Mathf.Abs(speeds[i] - speed) < Mathf.Abs(speeds[selectedIndex] - speed))
            {
                selectedIndex = i;
            }
        }
        ShowSpeed();
    }

    private void NextSpeed()
    {
        if (sfxManager.instance != null)
        {
            sfxManager.instance.defaultButton.Play();
        }
        selectedIndex = (selectedIndex + 1) % speeds.Length;
        ShowSpeed();
    }

    private void ShowSpeed()
    {
        speedText.text = (selectedIndex + 1).ToString();
    }
}
