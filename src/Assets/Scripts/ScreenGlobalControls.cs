/*
 * Holds a fit mode and a video size, which Apply sends to every shader as the global values Fit
 * and VideoSize.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
public class ScreenGlobalControls : MonoBehaviour
{
    public int Fit = 2;
    public Vector2 VideoSize = new Vector2(1920, 1080);
    void Start()
    {

    }
    void Update()
    {
    }
    private void Apply(){
        Shader.SetGlobalFloat("Fit", Fit);
        Shader.SetGlobalVector("VideoSize", VideoSize);
    }
}
