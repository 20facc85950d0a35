using UnityEngine;

/// <summary>
/// The shaded side of the servo angle arc: from the chosen angle toward the arc's maximum end for
/// a "higher" comparison, toward its minimum end for "less". It sits on a quarter-circle wedge
/// pivoted on the arc's centre, which is turned to the chosen angle and mirrored across it for
/// "less"; the arc background clips it.
/// </summary>
public class BBServoAngleFill : MonoBehaviour
{
    private bool fillHigher = true;

    /// <summary>
    /// Takes the angle as ServoArcSlider normalises it: 0 at the minimum, 1 at the maximum.
    /// </summary>
    public void UpdateFillValue(float normalizedValue)
    {
        // The same arc as the slider's handle: the minimum at 135 degrees, the maximum at 45.
        float angleArc = ((1 - normalizedValue) * 90) + 45;

        transform.localEulerAngles = new Vector3(0, 0, angleArc);
        transform.localScale = new Vector3(1, fillHigher ? 1 : -1, 1);
    }

    /// <summary>
    /// Switches between the "higher" and "less" sides; the next UpdateFillValue shows it.
    /// </summary>
    public void ToggleOperatorFill()
    {
        fillHigher = !fillHigher;
    }
}
