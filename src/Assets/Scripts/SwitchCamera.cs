/*
 * On wake, copies two stored PPrefs flags (false when unset) into static fields and raises
 * OnCameraSettingsChanged for any listeners.
 */
using UnityEngine;

public class SwitchCamera : MonoBehaviour
{
    public static bool Enable3DOverlay;
    public static bool Enable3DGui;

    public static event System.Action OnCameraSettingsChanged;

    void Awake()
    {
        Enable3DOverlay = PPrefs.GetBool("Enable3DOverlay", false);
        Enable3DGui = PPrefs.GetBool("Enable3DGui", false);

        if (OnCameraSettingsChanged != null)
            OnCameraSettingsChanged();
    }
}
