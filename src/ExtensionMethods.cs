/*
 * Extension helpers for Transform and RectTransform: a depth-first search by name through a
 * hierarchy, width and height getters and setters that work through the rect and the current
 * anchors, and a SetParent overload that takes a GameObject.
 */
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Pre-order search: the target itself is checked first, then each child subtree in index
    /// order, so the first match in that order is returned.
    /// </summary>
    public static Transform SearchForChild(this Transform target, string name)
    {
        if (target.name == name)
        {
           return target;
        }

        for (int i = 0; i < target.childCount; ++i)
        {
            Transform result = SearchForChild(target.GetChild(i), name);
            if (result != null)
            {
                return result;
            }
        }

        // A recursive search failed.
        return null;
    }

    public static float GetWidth(this RectTransform target)
    {
        return target.rect.width;
    }

    public static float GetHeight(this RectTransform target)
    {
        return target.rect.height;
    }

    /// <summary>
    /// SetSizeWithCurrentAnchors keeps the anchors where they are and changes the size relative to
    /// them.
    /// </summary>
    public static void SetWidth(this RectTransform target, float width)
    {
        target.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    public static void SetHeight(this RectTransform target, float height)
    {
        target.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }

    /// <summary>
    /// Parents the transform under a GameObject's transform, as Transform.SetParent does.
    /// </summary>
    public static void SetParent(this Transform target, GameObject parent, bool worldPositionStays = true)
    {
        target.SetParent(parent.transform, worldPositionStays);
    }
}
