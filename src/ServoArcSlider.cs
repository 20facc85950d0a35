/*
 * Drives a servo-angle slider. The value is clamped, shown in degrees, and mirrored by a handle
 * placed on a 90-degree arc around the AngleCenter child, while BBServoAngleFill shows the
 * normalized value. OnSliderChange routes edits through SetSliderValue so the clamp, label and
 * handle stay in step. InitFill and ToggleOperator flip the fill's operator before refreshing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServoArcSlider : MonoBehaviour {

    [SerializeField]
    private GameObject angleBackground;
    [SerializeField]
    private Slider angleSlider;
    [SerializeField]
    private Text angleText;
    [SerializeField]
    BBServoAngleFill angleFill;

    float angleDisplayRadius;
    /// <summary>
    /// The arc starts at 45 degrees, so the handle sweeps from 45 to 135 degrees.
    /// </summary>
    int angleOffset = 45;
    [SerializeField]
    Transform sliderDisplayHandle;

    void Start()
    {
        if(angleFill != null)
        {
            angleFill.UpdateFillValue(NormalizedFill());
        }
    }

    public float GetValue()
    {
        return angleSlider.value;
    }

    public void OnSliderChange()
    {
        SetSliderValue(angleSlider.value);
        if(angleFill != null)
        {
            angleFill.UpdateFillValue(NormalizedFill());
        }
    }

    public void InitFill(LogicOp logOp,int sliderValue)
    {
        // The fill keeps its default mode for higher and is flipped once for any other operator.
        if (logOp != LogicOp.higher)
            angleFill.ToggleOperatorFill();
        angleFill.UpdateFillValue(NormalizedFill());
    }

    public void SetSliderValue(float value)
    {
        if (value < angleSlider.minValue)
        {
            value = angleSlider.minValue;
        }
        if (value > angleSlider.maxValue)
        {
            value = angleSlider.maxValue;
        }

        // The radius is measured again on every call, from the AngleCenter and AnglePointA
        // children.
        CalculateArcRadius();

        angleSlider.value = value;
        angleText.text = value + "°";

        UpdateHandle();
    }
   

    void CalculateArcRadius()
    {
        Vector3 centerPos = angleBackground.transform.SearchForChild("AngleCenter").position;
        Vector3 arcPos = angleBackground.transform.SearchForChild("AnglePointA").position;
        angleDisplayRadius = Vector3.Distance(centerPos, arcPos);
    }

    void UpdateHandle()
    {
        float arcValue = 90;
        // The value is inverted so the minimum sits at 135 degrees and the maximum at 45. For
        // example, with a range of 0 to 180, a value of 45 gives 0.75 and then 0.75 × 90 + 45 =
        // 112.5 degrees.
        float normalizedValue = 1 - (angleSlider.value - angleSlider.minValue) / (angleSlider.maxValue - angleSlider.minValue);
        float angleArc = (normalizedValue * arcValue) + angleOffset;
        Vector3 centerPos = angleBackground.transform.SearchForChild("AngleCenter").position;

        // Converts from polar to Cartesian world coordinates around the center, keeping the
        // handle's own z.
        float x = centerPos.x + angleDisplayRadius * Mathf.Cos(Mathf.PI * angleArc / 180);
        float y = centerPos.y + angleDisplayRadius * Mathf.Sin(Mathf.PI * angleArc / 180);

        sliderDisplayHandle.transform.position = new Vector3(x, y, sliderDisplayHandle.transform.position.z);
    }

    float NormalizedFill()
    {
        // For example, a range of 0 to 180 with value 45 gives 0.25; min and max must differ.
        return (angleSlider.value - angleSlider.minValue) / (angleSlider.maxValue - angleSlider.minValue);
    }


    public void ToggleOperator()
    {
        angleFill.ToggleOperatorFill();
        angleFill.UpdateFillValue(NormalizedFill());
    }
}
