/*
 * On Start, publishes this RectTransform's local scale and its reciprocal as statics, and derives
 * factors from PinchZoom.BUILD_ZOOM. For example, scale 2 and zoom 0.5 give DRAG_FACTOR 0.5 × 0.5
 * = 0.25.
 */
using UnityEngine;

public class ScaleReference : MonoBehaviour {
    public static Vector3 SCALE;
    public static Vector3 INVERTED_SCALE;
    public static float CORRECTION_FACTOR { get { return 1 / PinchZoom.BUILD_ZOOM; }}
    public static float DRAG_FACTOR { get { return INVERTED_SCALE.x * PinchZoom.BUILD_ZOOM; } }

    void Start () {
        var vec = GetComponent<RectTransform>().localScale;
        SCALE = new Vector3(vec.x,vec.y,vec.z);
        INVERTED_SCALE = new Vector3(1 / vec.x, 1 / vec.y, 1 / vec.z);
    }
}
