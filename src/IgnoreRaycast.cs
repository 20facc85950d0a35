/*
 * Excludes its object from all UI raycasts, letting pointer events pass through.
 */
using UnityEngine;

public class IgnoreRaycast : MonoBehaviour , ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return false;
    }

}
