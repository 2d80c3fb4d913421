/*
 * Watches Screen.fullScreen each frame and resizes whenever it changes, by the hotkey or any other
 * means. Windowed mode is sized to the video, and fullscreen uses one of four preference modes.
 * Any change in the window's pixel size fires a resize event.
 */
using System.Linq;
using UnityEngine;

//This controls the window for pc builds so that the fullscreen is valid and not weird, also manages hotkey for toggling fullscreen
public class Fullscreen : MonoBehaviour
{
    //fullscreen resizing stuff
    FakeTVTuner tuner;
    /// <summary>
    /// Both start at 0, so the first Update always fires a resize event.
    /// </summary>
    public int cachedHeight = 0, cachedWidth = 0;

    public Vector2Int MinimumSize = new Vector2Int(400, 300); //for windowed mode

    bool CachedFullscreen = false;

    // Start is called before the first frame update
    void Start()
    {
        tuner = FindObjectOfType<FakeTVTuner>();
        CachedFullscreen = Screen.fullScreen;
    }

    // Update is called once per frame
    void Update()
    {
        if (CachedFullscreen != Screen.fullScreen)
        {
            if (Screen.fullScreen)
            {
                Debug.Log("Detected Switch to Fullscreen");
                BecomeFullscreen();
            }
            else
            {
                Debug.Log("Detected Switch to Windowed");
                BecomeWindowed();
            }
            CachedFullscreen = Screen.fullScreen;
        }

        ProcessInput();

        if (Screen.height != cachedHeight || Screen.width != cachedWidth)
        {
            cachedHeight = Screen.height;
            cachedWidth = Screen.width;
            Events.FireResizeEvent();
        }
    }

    void ProcessInput()
    {
        //toggle fullscreen
        if (RW.Input.GetButtonDown("fullscreen"))
            if (Screen.fullScreen)
            {
                BecomeWindowed();
                // Updating the cached flag at once keeps Update from handling the same switch a
                // second time once Screen.fullScreen changes.
                CachedFullscreen = false;
            }
            else
            {
                BecomeFullscreen();
                CachedFullscreen = true;
            }
    }

    void BecomeWindowed()
    {
        Vector2Int size = new Vector2Int(tuner.VideoWidth, tuner.VideoHeight);
        // Max works per axis: a 320x240 video gives 400x300, and 320x1080 gives 400x1080.
        size = Vector2Int.Max(size, MinimumSize);
        Screen.SetResolution(size.x, size.y, false);

        Debug.Log("Windowed -- Width: " + size.x + " Height: " + size.y);
    }

    void BecomeFullscreen()
    {
        // Uses the last entry Screen.resolutions lists.
        Resolution res = Screen.resolutions[Screen.resolutions.Length - 1];

        switch (PPrefs.GetInt("fullscreenMode"))
        {
            case 0:
                Debug.Log("Native -- Width: " + res.width + " Height: " + res.height);
                Screen.SetResolution(res.width, res.height, true);
                break;
            case 1:
                int divisor = PPrefs.GetInt("fullscreenDownscale", 4);
                // A divisor of 0 is treated as 1 to avoid dividing by zero. With the default of 4,
                // 1920x1080 becomes 480x270.
                if (divisor == 0) divisor = 1;
                Debug.Log("Downscale -- Width: " + (res.width / divisor) + " Height: " + (res.height / divisor));
                Screen.SetResolution(res.width / divisor, res.height / divisor, true);
                break;
            case 2:
                Debug.Log("Custom");
                int widthC = PPrefs.GetInt("fullscreenWidth", 640);
                int heightC = PPrefs.GetInt("fullscreenHeight", 480);
                Debug.Log("Custom -- Width: " + widthC + " Height: " + heightC);
                Screen.SetResolution(widthC, heightC, true);
                break;
            // Mode 3 returns to a window at video size; any other mode value changes nothing.
            case 3:
                Screen.SetResolution(tuner.VideoWidth, tuner.VideoHeight, false);
                break;
        }
    }
}
