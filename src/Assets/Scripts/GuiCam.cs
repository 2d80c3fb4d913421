using UnityEngine;

// A camera that draws either to the screen or into a texture for the 3D screens.
public class GuiCam : MonoBehaviour
{
    public RenderTexture renderTexture;

    Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    public RenderTexture CreateRT(int width, int height)
    {
        if (width <= 0)
            width = Screen.width;
        if (height <= 0)
            height = Screen.height;

        renderTexture = new RenderTexture(width, height, 24);
        return renderTexture;
    }

    public void EnableTextureMode()
    {
        cam.targetTexture = renderTexture;
    }

    public void EnableScreenMode()
    {
        cam.targetTexture = null;
    }
}
