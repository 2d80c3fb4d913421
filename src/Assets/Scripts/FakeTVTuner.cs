/*
 * Drives video playback for the current channel through a VideoBackend created at start. Channels
 * are chosen by number, name or directly, and PlayChannel applies each channel's subtitle, audio,
 * aspect, fit and volume settings. Update reapplies those settings each frame, copies the video
 * texture onto every registered screen and stores the channel number in preferences when it
 * changes. When a video ends, the current channel is played again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class FakeTVTuner : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty lambda, so it can always be invoked without a null check; it fires before
    /// the channel is replayed.
    /// </summary>
    public static System.Action OnVideoEnded = () => { };

    /// <summary>
    /// Returns the first registered screen, or null while the list is empty; FakeTVWorld adds and
    /// removes entries in screens.
    /// </summary>
    public MeshRenderer mainScreen { get { if (screens.Count <= 0) return null; else return screens[0]; } }
    public List<MeshRenderer> screens = new List<MeshRenderer>();

    public int currentChannelNumber;
    public long cachedTime;
    public Channel currentChannel;
    /// <summary>
    /// Last channel number written to preferences; Update compares it with currentChannelNumber to
    /// save only after a change.
    /// </summary>
    public int cachedChannelNumber;
    public VideoBackend player;
    public Channels channels;

    AudioSource audio;

    public int VideoWidth { get { return (int)player.GetTextureSize().x; } }
    public int VideoHeight { get { return (int)player.GetTextureSize().y; } }

    // Start is called before the first frame update
    void Start()
    {
        player = VideoBackendFactory.CreateBackend(transform);
        currentChannelNumber = PPrefs.GetInt("CurrentChannelNumber", 0);
        audio = player.gameObject.GetComponent<AudioSource>();
        // Needs at least one screen in the list by now, because mainScreen is null otherwise.
        mainScreen.material.SetVector("_OverscanVideo", new Vector2(PPrefs.GetFloat("OverscanVideoHorizontal"), PPrefs.GetFloat("OverscanVideoVertical")));
        // Calls PlayChannel on the same channel, which asks it again for its current entry and
        // time.
        player.OnEndReached += () => {
            Debug.Log("OnVideoEnded");
            OnVideoEnded();
            PlayChannel(currentChannel);
        };

        if (channels == null)
            channels = FindObjectOfType<Channels>();

        SwitchChannel();
    }

    // Update is called once per frame
    void Update()
    {
        // Settings are pushed every frame, so changes made to the channel elsewhere take effect
        // without another PlayChannel call.
        if (currentChannel != null)
        {
            Channels.CurrentlyPlayingChannel = currentChannel;
            SetSubtitleTrack(currentChannel.SubtitleTrack);
            SetAspectRatio(currentChannel.AspectRatio);
            SetFitMode(currentChannel.FitMode);
            SetAudioTrack(currentChannel.AudioTrack);
            UpdateScreenTextures();
            Shader.SetGlobalVector("VideoSize", player.GetTextureSize());
        }
        if (cachedChannelNumber != currentChannelNumber)
        {
            PPrefs.SetInt("CurrentChannelNumber", currentChannelNumber);
            PPrefs.SetString("CurrentChannelPath", currentChannel.WindowsPath);
            PPrefs.Save();
            cachedChannelNumber = currentChannelNumber;
        }
    }

    public void UpdateScreenTextures()
    {
        var videoTexture = player.GetTexture();
        if (videoTexture != null)
            foreach (var screen in screens)
                screen.material.mainTexture = videoTexture;
    }

    /// <summary>
    /// A zero vector unlocks the aspect. Any other ratio is scaled by 100, so (4,3) becomes
    /// (400,300). With save set, the channel is written only when its value differs.
    /// </summary>
    public void SetAspectRatio(Vector2 aspect, bool save = false)
    {
        if (aspect == Vector2.zero)
        { // aspect ratio of 0 unlocks aspect
            Shader.SetGlobalFloat("LockVideoAspect", 0);
        }
        else
        {
            Shader.SetGlobalFloat("LockVideoAspect", 1f);
            Shader.SetGlobalVector("VideoAspectRatio", (aspect * 100f));
        }

        if (save)
            if (currentChannel.AspectRatio != aspect)
            {
                currentChannel.AspectRatio = aspect;
                currentChannel.Save();
            }
    }

    public void SetAspectRatio(AspectRatio aspect, bool save = false) //convenience alias
    {
        SetAspectRatio(aspect.ToVector2(), save);
    }

    public void SetFitMode(FitMode mode, bool save = false)
    {
        Shader.SetGlobalFloat("Fit", FitModes.Value(mode));
        if (save)
            if (currentChannel.FitMode != mode)
            {
                currentChannel.FitMode = mode;
                currentChannel.Save();
            }
    }
    public void SetVolume(float volume, bool mute = false)
    {
        if (audio == null)
            return;
        // The volume is scaled by the channel's percent and clamped to 0..300. For example, volume
        // 80 on a 150% channel gives 120, and with no channel 100% is used. Mute forces 0.
        var channelVolume = currentChannel != null ? currentChannel.VolumePercent : 100;
        var clamp = Mathf.Clamp(volume * channelVolume * 0.01f, 0, 300);
        if (mute)
            clamp = 0;
        player.SetVolume(clamp); //divide by 100 because Unity sets volume by floats
    }

    public void SetChannelVolume(float volumePercent)
    {
        if (volumePercent != currentChannel.VolumePercent)
        {
            currentChannel.VolumePercent = volumePercent;
            currentChannel.Save();
        }
    }

    /// <summary>
    /// Clamps the track into 0..count-1, so with 3 tracks 5 becomes 2 and -1 becomes 0. With no
    /// tracks it returns a message and touches neither player nor channel.
    /// </summary>
    public string SetAudioTrack(int track, bool save = false)
    {
        int count = player.GetAudioTracksCount();
        if (count <= 0)
            return "No Audio Tracks";

        int track_i = track;
        if (track_i > count - 1)
            track_i = count - 1;
        if (track_i < 0)
            track_i = 0;

        if (save)
            if (currentChannel.AudioTrack != track_i)
            {
                currentChannel.AudioTrack = track_i;
                currentChannel.Save();
            }
        player.SetAudioTrack(track_i);
        return player.GetAudioTrackName(track_i);
    }

    /// <summary>
    /// Uses the same clamping and saving as SetAudioTrack, but for subtitle tracks.
    /// </summary>
    public string SetSubtitleTrack(int track, bool save = false)
    {
        int count = player.GetSubtitleTracksCount();
        if (count <= 0)
            return "No Subtitle Tracks";

        int track_i = track;
        if (track_i > count - 1)
            track_i = count - 1;
        if (track_i < 0)
            track_i = 0;

        if (save)
            if (currentChannel.SubtitleTrack != track_i)
            {
                currentChannel.SubtitleTrack = track_i;
                currentChannel.Save();
            }
        player.SetSubtitleTrack(track_i);
        return player.GetSubtitleTrackName(track_i);
    }

    public void PlayChannel(Channel channel)
    {
        // currentChannel keeps the requested channel even when playback falls back.
        currentChannel = channel;

        var entry = channels.StaticFallbackChannel?.CurrentEntry;

        // A null, unplayable or zero-length channel is replaced by StaticFallbackChannel, whose
        // entry and settings are then applied instead.
        if (channel != null && channel.Playable && channel.TotalLength > 0)
        {
            entry = channel.CurrentEntry;

        }
        else {
            channel = channels.StaticFallbackChannel;
        }


        player.Play(entry.FilePath, entry.CurrentTime);
        Debug.Log("PlayChannel: " + channel.Name );
        SetSubtitleTrack(channel.SubtitleTrack);
        SetAudioTrack(channel.AudioTrack);
        SetAspectRatio(channel.AspectRatio);
        SetFitMode(channel.FitMode);
        SetVolume(PPrefs.GetFloat("Volume", 100f), PPrefs.GetBool("Mute", false));
    }

    public void SwitchChannel()
    {
        // Uses the numbered slot when it exists and is non-null; otherwise GetRandomChannel
        // receives the same number.
        if (currentChannelNumber >= 0 && currentChannelNumber < channels.NumberedChannels.Count && channels.NumberedChannels[currentChannelNumber] != null)
        {
            currentChannel = channels.NumberedChannels[currentChannelNumber];
        }
        else
        {
            currentChannel = channels.GetRandomChannel(currentChannelNumber);
        }
        PlayChannel(currentChannel);
    }

    public void SwitchChannel(int channel)
    {
        currentChannelNumber = channel;
        SwitchChannel();
    }

    public void PlayUnlistedChannel(Channel channel)
    {
        currentChannel = channel;
        PlayChannel(currentChannel);
    }

    /// <summary>
    /// Picks the first numbered channel whose Name matches, and returns false when none does.
    /// </summary>
    bool SwitchChannel(string name)
    {
        for (int i = 0; i < channels.NumberedChannels.Count; i++)
        {
            if (channels.NumberedChannels[i] != null && channels.NumberedChannels[i].Name == name)
            {
                currentChannelNumber = i;
                SwitchChannel();
                return true;
            }
        }

        return false;
    }

    public void OpenChannel()
    {
        string[] files = FileBrowser.OpenFilePanel("Open Channel", channels.GetChannelsFolder(), "tv", false);

        if (files.Length == 0)
            return;

        // The chosen file name without its extension is matched against numbered channel names, so
        // a file opens only if a numbered channel has that name.
        var channelName = Path.GetFileNameWithoutExtension(files[0]);

        if (!SwitchChannel(channelName))
        {
            Debug.LogError("Currently cannot open channels unless they are in a root!");
        }

        
    }
}
