/*
 * Plays media through LibVLC for the video backend. The first instance creates one shared LibVLC,
 * and each instance owns a MediaPlayer. Events from libvlc threads only set flags. Update, on
 * Unity's main thread, turns them into the base class's end event, copies new lines from the
 * optional log file into the Unity log, reapplies the volume and retries pending track choices.
 * Play resets which track choices are pending.
 */
using System.Globalization;
using System.IO;
using System.Text;
using LibVLCSharp.Shared;
using UnityEngine;

public class VLCBackend : VideoBackend
{
    /// <summary>
    /// Shared by all instances and made once by the first Awake; logPath stays null unless
    /// LogVlcToConsole is set.
    /// </summary>
    static LibVLC libVLC;
    static string logPath;
    /// <summary>
    /// Byte offset of the log already forwarded; it only moves past whole lines.
    /// </summary>
    static long logPosition;

    MediaPlayer mediaPlayer;
    /// <summary>
    /// Written on a libvlc thread and read in Update, hence volatile.
    /// </summary>
    volatile bool endReached;
    int volume = 100;
    /// <summary>
    /// A track position of -1 means no choice, and an Applied flag of false means the choice still
    /// waits to be set on the player.
    /// </summary>
    int audioTrack = -1;
    bool audioTrackApplied = true;
    int subtitleTrack = -1;
    bool subtitleTrackApplied = true;
    Texture2D texture;

    void Awake()
    {
        if (libVLC == null)
        {
            Core.Initialize();
            libVLC = new LibVLC("--vout=dummy", "--aout=alsa", "--alsa-audio-device=null", "--no-xlib", "--quiet");
            if (PPrefs.GetBool("LogVlcToConsole", false))
            {
                // LibVLC.Log crashes on these machines; the log goes to a file that Update forwards.
                logPath = Path.Combine(Path.GetTempPath(), "FakeTV-vlc.log");
                libVLC.SetLogFile(logPath);
            }
        }
        mediaPlayer = new MediaPlayer(libVLC);
        mediaPlayer.EndReached += OnVlcEndReached;
    }

    // Runs on a libvlc thread, where Stop() hangs and Play() does nothing: Update raises OnEndReached.
    void OnVlcEndReached(object sender, System.EventArgs e)
    {
        endReached = true;
    }

    void Update()
    {
        ForwardLog();
        // libvlc forgets a volume set while no media plays
        if (mediaPlayer.IsPlaying && mediaPlayer.Volume != volume)
            mediaPlayer.Volume = volume;
        ApplyTracks();
        if (endReached)
        {
            endReached = false;
            RaiseEndReached();
        }
    }

    void OnDestroy()
    {
        mediaPlayer.EndReached -= OnVlcEndReached;
        mediaPlayer.Stop();
        mediaPlayer.Dispose();
        if (texture != null)
            Destroy(texture);
    }

    static void ForwardLog()
    {
        if (logPath == null || !File.Exists(logPath))
            return;
        byte[] bytes;
        using (var stream = new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            if (stream.Length <= logPosition)
                return;
            stream.Position = logPosition;
            bytes = new byte[stream.Length - logPosition];
            stream.ReadExactly(bytes);
        }
        // Only complete lines are sent. With the bytes a, newline, b, newline, c, the last newline
        // is at 3, so a and b are logged, the offset moves by 4, and c waits for its newline.
        int end = System.Array.LastIndexOf(bytes, (byte)'\n');
        if (end < 0)
            return;
        logPosition += end + 1;
        foreach (var line in Encoding.UTF8.GetString(bytes, 0, end).Split('\n'))
            Debug.Log("VLC: " + line);
    }

    public override void Play(string path, long startMs)
    {
        Stop();
        // Start time in seconds with an invariant decimal point; for example, 1500 ms gives
        // :start-time=1.5.
        string start = ":start-time=" + (startMs / 1000.0).ToString(CultureInfo.InvariantCulture);
        using (var media = new Media(libVLC, path, FromType.FromPath, start))
            mediaPlayer.Play(media);
        // a new media starts on its default tracks
        audioTrackApplied = audioTrack < 0;
        subtitleTrackApplied = subtitleTrack < 0;
    }

    public override void Stop()
    {
        mediaPlayer.Stop();
        endReached = false;
    }

    public override bool IsPlaying()
    {
        return mediaPlayer.IsPlaying;
    }

    public override long GetLength()
    {
        return mediaPlayer.Length;
    }

    public override long GetTime()
    {
        return mediaPlayer.Time;
    }

    public override void SetVolume(float percent)
    {
        // Rounded to a whole percent, so 49.6 gives 50, and kept for Update to restore.
        volume = Mathf.RoundToInt(percent);
        mediaPlayer.Volume = volume;
    }

    public override Texture2D GetTexture()
    {
        Vector2 size = GetTextureSize();
        if (size == Vector2.zero)
            return null;
        // A new texture is made only when the video size changes, and the old one is destroyed
        // first. With no size, null is returned.
        if (texture == null || texture.width != (int)size.x || texture.height != (int)size.y)
        {
            if (texture != null)
                Destroy(texture);
            texture = new Texture2D((int)size.x, (int)size.y);
        }
        return texture;
    }

    public override Vector2 GetTextureSize()
    {
        uint width = 0, height = 0;
        // Asks for the first video's size; a false result yields zero, which GetTexture treats as
        // no picture.
        if (!mediaPlayer.Size(0, ref width, ref height))
            return Vector2.zero;
        return new Vector2(width, height);
    }

    // Track positions index VLC's description lists, whose first entry is "Disable" (Id -1);
    // the other Ids are stream ids, so a track is selected by its description's Id.
    public override int GetAudioTracksCount()
    {
        return mediaPlayer.AudioTrackDescription.Length;
    }

    public override string GetAudioTrackName(int i)
    {
        return mediaPlayer.AudioTrackDescription[i].Name;
    }

    public override void SetAudioTrack(int i)
    {
        // Setting the same position again is ignored, so a pending choice is not reset.
        if (i == audioTrack)
            return;
        audioTrack = i;
        audioTrackApplied = i < 0; // -1 keeps the media's default, as Play does
        ApplyTracks();
    }

    public override int GetSubtitleTracksCount()
    {
        return mediaPlayer.SpuDescription.Length;
    }

    public override string GetSubtitleTrackName(int i)
    {
        return mediaPlayer.SpuDescription[i].Name;
    }

    public override void SetSubtitleTrack(int i)
    {
        if (i == subtitleTrack)
            return;
        subtitleTrack = i;
        subtitleTrackApplied = i < 0;
        ApplyTracks();
    }

    // Descriptions appear a little after playback starts: a choice waits until its position exists.
    void ApplyTracks()
    {
        if (!audioTrackApplied)
        {
            var tracks = mediaPlayer.AudioTrackDescription;
            // While the list is still too short, or when the player refuses the Id, the choice
            // stays pending and Update retries it. For example, audio position 2 with one
            // description waits until three exist, then selects the third description's Id.
            if (audioTrack < tracks.Length)
                audioTrackApplied = mediaPlayer.SetAudioTrack(tracks[audioTrack].Id);
        }
        if (!subtitleTrackApplied)
        {
            var tracks = mediaPlayer.SpuDescription;
            if (subtitleTrack < tracks.Length)
                subtitleTrackApplied = mediaPlayer.SetSpu(tracks[subtitleTrack].Id);
        }
    }
}
