/*
 * Builds one ServoAngle child for each integer from min to max inclusive. It switches between a
 * collapsed and an expanded size when ServoAnglePanel asks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServoAngleSelector : MonoBehaviour
{
    public Font font;
    public int min;
    public int max;

    RectTransform t;
    Vector2 smallCanvas;
    Vector2 bigCanvas;

    private void Awake()
    {
        t = GetComponent<RectTransform>();
        smallCanvas = t.sizeDelta;
        // Expanded height is one row for each step between min and max. With a 30-unit row and a
        // range of -90 to 90, that gives 30 × 180 = 5400.
        bigCanvas = new Vector2(t.rect.width, t.rect.height * (max-min));
        ScrollRect scrollRect = transform.parent.GetComponent<ScrollRect>();
        for (int i = min; i <= max; i++)
        {
            GameObject angleGO = new GameObject("Angle " + i);
            angleGO.transform.SetParent(t);
            angleGO.transform.localPosition = new Vector3(angleGO.transform.localPosition.x, angleGO.transform.localPosition.y, 0); 
            ServoAngle angle = angleGO.AddComponent<ServoAngle>();
            angle.SetValues(i, font);
        }
        // The list starts scrolled to its vertical middle.
        scrollRect.verticalNormalizedPosition = 0.5f;
    }

    public void IncreaseCanvas(RectTransform secondCanvas)
    {
        t.sizeDelta = bigCanvas;
        secondCanvas.sizeDelta = new Vector2(t.rect.width, 150);
    }

    public void DecreaseCanvas(RectTransform secondCanvas)
    {
        t.sizeDelta = smallCanvas;
        secondCanvas.sizeDelta = new Vector2(t.rect.width, 30);
    }
}
