/*
 * Fixed answers: the mic always counts as enabled, GetSettingsURL returns string.Empty, and
 * OpenSettings does nothing.
 */
using UnityEngine;

public class MicCheck : MonoBehaviour
{
    public static bool _IsMicEnabled()
    {
        return true;
    }

    public static string GetSettingsURL()
    {
        return string.Empty;
    }

    public static void OpenSettings()
    {
    }
}
