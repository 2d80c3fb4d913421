/*
 * Abstract base for video players. Subclasses implement playback from a path and start time in ms,
 * length and time, volume, the frame texture, and audio and subtitle tracks by index. They call
 * RaiseEndReached to notify OnEndReached subscribers; with none subscribed nothing happens.
 */
using UnityEngine;

public abstract class VideoBackend : MonoBehaviour
{
    public event System.Action OnEndReached;

    protected void RaiseEndReached()
    {
        if (OnEndReached != null)
            OnEndReached();
    }

    public abstract void Play(string path, long startMs);
    public abstract void Stop();
    public abstract bool IsPlaying();
    public abstract long GetLength();
    public abstract long GetTime();
    public abstract void SetVolume(float percent);
    public abstract Texture2D GetTexture();
    public abstract Vector2 GetTextureSize();
    public abstract int GetAudioTracksCount();
    public abstract string GetAudioTrackName(int i);
    public abstract void SetAudioTrack(int i);
    public abstract int GetSubtitleTracksCount();
    public abstract string GetSubtitleTrackName(int i);
    public abstract void SetSubtitleTrack(int i);
}
