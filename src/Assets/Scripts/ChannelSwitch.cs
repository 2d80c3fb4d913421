/*
 * Switches the tuner to a channel and tracks the time since. Both switch paths end in Switched,
 * which shows the overlay's channel display and restarts timeSinceSwitch, which Update then
 * advances by frame time.
 */
using UnityEngine;

public class ChannelSwitch : MonoBehaviour
{
    public FakeTVTuner tuner;
    public OverlayInterface overlay;

    // 0 on the frame of a switch and the frame after it, then counts up.
    public float timeSinceSwitch;
    int switchFrame;

    public int TunerChannelNumber
    {
        get { return tuner.currentChannelNumber; }
    }

    void Awake()
    {
        // References left unassigned are looked up in the scene at wake-up.
        if (tuner == null)
            tuner = FindObjectOfType<FakeTVTuner>();
        if (overlay == null)
            overlay = FindObjectOfType<OverlayInterface>();
        // Counting from the wake frame, so the timer also holds at 0 for the first two frames.
        switchFrame = Time.frameCount;
    }

    void Update()
    {
        if (Time.frameCount > switchFrame + 1)
            timeSinceSwitch += Time.deltaTime;
    }

    public void SwitchChannel(int number)
    {
        tuner.SwitchChannel(number);
        Switched();
    }

    public void SwitchChannel(Channel channel)
    {
        // Unlisted channels go to the tuner as the Channel object; listed ones go by number
        // through the other overload, which also calls Switched.
        if (channel.Unlisted)
        {
            tuner.PlayUnlistedChannel(channel);
            Switched();
        }
        else
        {
            SwitchChannel(channel.Number);
        }
    }

    void Switched()
    {
        overlay.ShowChannel();
        timeSinceSwitch = 0f;
        switchFrame = Time.frameCount;
    }
}
