/*
 * Shows the tuned channel's current entry path, either in full or as just the file name.
 */
using UnityEngine;

public class PathMetric : BaseMetric
{
    FakeTVTuner tuner;
    public bool FullPath;

    void Awake()
    {
        tuner = FindObjectOfType<FakeTVTuner>();
        Setup(this);
    }

    public override string UpdateOutput()
    {
        return UpdateOutput(tuner.currentChannel);
    }

    public string UpdateOutput(Channel channel)
    {
        // A channel with no total length is left blank, as are missing, static or unplayable ones.
        if (channel == null || channel.Static || !channel.Playable 
            || channel.TotalLength <= 0)
        {
            Output = "";
            return Output;
        }

        if (FullPath)
        {
            Output = channel.CurrentEntry.WindowsPath;
        } else
        {
            Output = System.IO.Path.GetFileName(channel.CurrentEntry.WindowsPath);
        }
        
        return Output;
    }

}
