/*
 * Ties a group of screens to the FakeTVTuner while this component is enabled and routes the
 * overlay and GUI cameras into those screens' materials. Awake finds the tuner and the tagged
 * cameras and subscribes to camera-setting changes. OnEnable registers the screens and applies the
 * current SwitchCamera flags, and OnDisable unregisters them and turns both camera feeds off.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class FakeTVWorld : MonoBehaviour
{
    public List<MeshRenderer> Screens = new List<MeshRenderer>();
    [Tooltip("Set to 0 to disable overlay rendering")]
    public Vector2Int OverlayResolution;
    [Tooltip("Set to 0 to disable overlay rendering")]
    public Vector2Int GuiResolution;
    public FakeTVTuner Tuner;
    public GuiCam OverlayCam;
    public GuiCam GuiCam;

    void Awake()
    {
        Tuner = FindObjectOfType<FakeTVTuner>();
        OverlayCam = GameObject.FindGameObjectWithTag("OverlayCamera").GetComponent<GuiCam>();
        GuiCam = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<GuiCam>();

        SwitchCamera.OnCameraSettingsChanged += OnCameraSettingsChanged;
    }

    void OnDestroy()
    {
        SwitchCamera.OnCameraSettingsChanged -= OnCameraSettingsChanged;
    }

    void OnCameraSettingsChanged()
    {
        // Events arriving while disabled are ignored; OnEnable applies the current flags when the
        // component is enabled again.
        if (enabled)
        {
            Debug.Log(gameObject.name + " FakeTVWorld.OnCameraSettingsChanged()");
            if (SwitchCamera.Enable3DOverlay)
                EnableOverlayCam();
            else
                DisableOverlayCam();

            if (SwitchCamera.Enable3DGui)
                EnableGuiCam();
            else
                DisableGuiCam();
        }
    }

    private void OnEnable()
    {
        Debug.LogWarning(gameObject.name + " FakeTVWorld.OnEnable()");
        ActivateScreens();
        OnCameraSettingsChanged(); // inital update
    }

    private void OnDisable()
    {
        Debug.LogWarning(gameObject.name + " FakeTVWorld.OnDisable()");
        DeactivateScreens();
        DisableOverlayCam();
        DisableGuiCam();
    }

    void ActivateScreens()
    {
        // The Contains check keeps a screen from being added twice over repeated enable cycles.
        foreach (var s in Screens) //assign tv screens to tuner
            if (!Tuner.screens.Contains(s))
                Tuner.screens.Add(s);
    }

    void DeactivateScreens()
    {
        // Removing a screen that is not in the list has no effect.
        foreach (var s in Screens) //remove tv screens from tuner
            Tuner.screens.Remove(s);
    }

    void EnableOverlayCam() //render with overlay
    {
        // All of this world's screens share one render texture of the configured size.
        RenderTexture renderTexture = OverlayCam.CreateRT(OverlayResolution.x, OverlayResolution.y);
        foreach (var s in Screens) //add overlay to all screens
        {
            var m = s.material;
            m.SetTexture("_OverlayTexture", renderTexture); // output for shader overlay
            m.SetFloat("_EnableOverlay", 1);
        }
        OverlayCam.EnableTextureMode();
    }

    void DisableOverlayCam()
    {
        // Only the shader flag is cleared here; the last overlay texture stays assigned to the
        // material.
        foreach (var s in Screens)
        {
            var m = s.material;
            m.SetFloat("_EnableOverlay", 0);
        }
        OverlayCam.EnableScreenMode();
    }

    void EnableGuiCam()
    {
        RenderTexture renderTexture = GuiCam.CreateRT(GuiResolution.x, GuiResolution.y);
        foreach (var s in Screens) //add gui to all screens
        {
            var m = s.material;
            m.SetTexture("_GuiTexture", renderTexture); // output for shader gui
            m.SetFloat("_EnableGui", 1);
        }
        GuiCam.EnableTextureMode();
    }

    void DisableGuiCam()
    {
        // Mirrors DisableOverlayCam for the GUI flag and camera.
        foreach (var s in Screens)
        {
            var m = s.material;
            m.SetFloat("_EnableGui", 0);
        }
        GuiCam.EnableScreenMode();
    }
}
