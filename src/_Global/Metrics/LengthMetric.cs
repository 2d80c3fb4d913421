/*
 * Shows playback time for the tuned channel. It uses either the current entry with the player's
 * time or the whole channel loop. The result is text via FormatTimespan (total, elapsed,
 * remaining, or a pair of these) or a progress bar.
 */
using UnityEngine;
using System.Text;

public class LengthMetric : BaseMetric
{
    public LengthMetricType Type = LengthMetricType.Elapsed;
    /// <summary>
    /// In text mode, 3723000 ms formats as "0:01:02:03"; in progress-bar mode, this string is the
    /// bar's template instead.
    /// </summary>
    public string Format = "d\\:hh\\:mm\\:ss";
    public string Seperator = " / ";
    public bool ProgressBar;
    public bool WholeChannel;
    public bool UseTwoTypes;
    public LengthMetricType Type2;

    FakeTVTuner tuner;

    void Awake()
    {
        tuner = FindObjectOfType<FakeTVTuner>();
        Setup(this);
    }

    public override string UpdateOutput()
    {
        // These early returns leave Output unchanged, unlike the empty-channel case below, which
        // clears it.
        if (tuner == null)
        {
            return "";
        }
        if (tuner.player == null)
        {
            return "";
        }
        return UpdateOutput(tuner.currentChannel, tuner.player.GetTime());
    }

    public string UpdateOutput(Channel channel, long time)
    {
        if (channel == null || channel.Static || !channel.Playable)
        {
            Output = "";
            return Output;
        }

        long total = 0,
            elapsed = 0,
            remaining = 0;

        if (WholeChannel)
        {
            total = channel.TotalLength;
            elapsed = channel.TimeWithinLoop;
            remaining = total - elapsed;
        } else
        {
            PlaylistEntry current = channel.CurrentEntry;
            if (current == null)
            {
                Output = "";
                return Output;
            }

            // Both values reach FormatTimespan, which reads them as milliseconds.
            total = current.Length;
            elapsed = time;
            remaining = total - elapsed;
        }
        

        if (ProgressBar)
        {
            Output = FormatProgressBar(total, elapsed, Format, Seperator[0]);
        } else if (UseTwoTypes)
        {
            Output = FormatInfo(total, elapsed, remaining, Type) + Seperator + FormatInfo(total, elapsed, remaining, Type2);
        } else
        {
            Output = FormatInfo(total, elapsed, remaining, Type);
        }

        return Output;
    }

    string FormatProgressBar(long total, long elapsed, string barFormat, char seperator)
    {
        StringBuilder sb = new StringBuilder(barFormat);

        int width = sb.Length;
        // A 10-character template with 30000 of 120000 elapsed gives 2, so the third character
        // becomes the marker. When elapsed reaches total, the clamp keeps the marker on the last
        // character, and negative progress stays on the first.
        int progress = (int)((double)elapsed / total * width);
        progress = Mathf.Clamp(progress, 0, sb.Length - 1);

        sb[progress] = '|';

        return sb.ToString();
    }

    string FormatInfo(long total, long elapsed, long remaining, LengthMetricType Type)
    {
        switch (Type)
        {
            case LengthMetricType.Total:
                return FormatTimespan.CustomFormat(total, Format);
            case LengthMetricType.Elapsed:
                return FormatTimespan.CustomFormat(elapsed, Format);
            case LengthMetricType.Remaining:
                return FormatTimespan.CustomFormat(remaining, Format);
        }
        // A type with no case yields an empty string.
        return "";
    }
}
