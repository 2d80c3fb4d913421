/*
 * When the WriteStatusJson preference is on, writes the current video path, channel path and
 * settings folder to status.json in the settings folder at start. After that, Update rebuilds the
 * status each frame and rewrites the file only when one of the values changed. With the preference
 * off, nothing is looked up or written.
 */
using System;
using System.IO;
using UnityEngine;

public class SaveStatus : MonoBehaviour
{
    private bool save = true;
    private Status cachedStatus;
    private FakeTVTuner tuner;

    void Start()
    {
        save = PPrefs.GetBool("WriteStatusJson");
       
        if (save)
        {
            tuner = FindObjectOfType<FakeTVTuner>();
            cachedStatus = NewStatus();
            WriteStatus();
        }
    }

    void Update()
    {
        if (save)
        {
            Status newStatus = NewStatus();
            if (!newStatus.Matches(cachedStatus))
            {
                cachedStatus = newStatus;
                WriteStatus();
            }
        }
    }

    private void WriteStatus()
    {
        string data = Serializer.SerializeToString(cachedStatus);
        File.WriteAllText(Paths.Settings + "status.json", data);
    }

    private Status NewStatus()
    {
        // Null-conditional access yields null paths when there is no tuner, channel or current
        // entry.
        return new Status(tuner?.currentChannel?.CurrentEntry?.WindowsPath, tuner?.currentChannel?.WindowsPath, Paths.Settings);
    }

    public class Status
    {
        public string VideoPath;
        public string ChannelPath;
        public string SettingsPath;

        public Status(string videoPath, string channelPath, string settingsPath)
        {
            VideoPath = videoPath;
            ChannelPath = channelPath;
            SettingsPath = settingsPath;
        }

        /// <summary>
        /// string.Equals treats two nulls as equal, so the file is not rewritten every frame while
        /// no channel is playing.
        /// </summary>
        public bool Matches(Status other)
        {
            return string.Equals(this.VideoPath, other.VideoPath) && string.Equals(this.ChannelPath, other.ChannelPath) && string.Equals(this.SettingsPath, other.SettingsPath);
        }

        public override string ToString()
        {
            return VideoPath + "\n" + ChannelPath + "\n" + SettingsPath;
        }
    }
}
