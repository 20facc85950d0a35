using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Depth-first search that checks the target itself first and returns the first transform with
    /// a matching name, or null.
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
}
