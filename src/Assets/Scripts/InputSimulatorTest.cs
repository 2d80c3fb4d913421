/*
 * On the Windows editor or player, with a positive KeepAwakeTime preference (300 s by default),
 * presses the configured virtual key through WindowsInput once per interval. Everywhere else it
 * does nothing.
 */
using UnityEngine;

public class InputSimulatorTest : MonoBehaviour
{
    WindowsInput.InputSimulator simulator;
    public WindowsInput.Native.VirtualKeyCode code;

    Rewired.Player player;

    public float repeatTime = 1;
    float timer = 0;

    void Start()
    {
        repeatTime = PPrefs.GetFloat("KeepAwakeTime", 300);

        //only do this on windows based builds
        if (repeatTime > 0
&& (Application.platform == RuntimePlatform.WindowsEditor
||   Application.platform == RuntimePlatform.WindowsPlayer))
        {
            simulator = new WindowsInput.InputSimulator();
            timer = repeatTime;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (repeatTime > 0
&& (Application.platform == RuntimePlatform.WindowsEditor
||   Application.platform == RuntimePlatform.WindowsPlayer))
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                // Adding the interval instead of resetting the timer keeps frame overshoot from
                // piling up across repeats.
                timer += repeatTime;
                simulator.Keyboard.KeyPress(code);
            }
        }
    }
}
