/*
 * Builds a one-line label for the tuned channel from its number, name and episode position, each
 * part switchable, with separators only between parts that are present. A missing, static or
 * unplayable channel gives an empty label.
 */
using System.Text;
using UnityEngine;

public class ChannelNameMetric : BaseMetric
{
    public bool ShowChannelNumber = true;
    public string ChannelNumberFormat = "00";
    public string ChannelNumberSeperator = ". ";
    
    public bool ShowChannelName = true;
    public string ChannelNameSeperator = " ";

    public string EpisodeNumberPrefix = "";
    public bool ShowEpisodeNumber = true;
    public string EpisodeNumberFormat = "000";
    public string EpisodeNumberSeperator = "/";
    
    //Whether 0s based or 1s based for episode numbers.
    public bool EpisodesStartFromZero;

    public bool ShowTotalEpisodes = true;

    FakeTVTuner tuner;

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
        if (channel == null || channel.Static || !channel.Playable)
        {
            Output = "";
            return Output;
        }

        StringBuilder sb = new StringBuilder();
        if (ShowChannelNumber)
        {
            sb.Append(channel.Number.ToString(ChannelNumberFormat));
            sb.Append(ChannelNumberSeperator);
        }
        if (ShowChannelName)
        {
            sb.Append(channel.Name);
            // The separator after the name is added only when an episode part follows.
            if(ShowEpisodeNumber || ShowTotalEpisodes)
            {
                sb.Append(ChannelNameSeperator);
            }
        }
        if (ShowEpisodeNumber || ShowTotalEpisodes) sb.Append(EpisodeNumberPrefix);
        if (ShowEpisodeNumber)
        {
            // With the defaults, channel 5 named News on entry index 2 of 12 gives "05. News
            // 003/012"; with EpisodesStartFromZero set, the episode shows as 002.
            int ep = channel.CurrentEntryIndex;
            if (!EpisodesStartFromZero) ep++;
            sb.Append(ep.ToString(EpisodeNumberFormat));
            if (ShowTotalEpisodes)
            {
                sb.Append(EpisodeNumberSeperator);
            }
        }
        if (ShowTotalEpisodes)
        {
            // The total uses the episode number format, so both sides of the separator pad alike.
            sb.Append(channel.playlist.Count.ToString(EpisodeNumberFormat));
        }
        
        Output = sb.ToString();
        return Output;
    }
}
