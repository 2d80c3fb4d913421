/*
 * Pairs a guide channel with its list index and a selection flag. GetNumber prefers the channel's
 * own number and falls back to the index for empty slots; it logs when a listed channel's number
 * differs from that index.
 */
using UnityEngine;

public class TVGuideChannelWrapper : ISelectable
{
	public Channel Channel;
	public int DefaultNumber;
	public bool Selected { get; set; }

	public TVGuideChannelWrapper(Channel channel, int defaultNumber)
	{
		Channel = channel;
		DefaultNumber = defaultNumber;

		if (channel != null)
		{
			if (!channel.Unlisted && channel.Number != defaultNumber)
			{
				Debug.Log("NUMBER MISMATCH");
			}
		}
	}

	public int GetNumber()
	{
		if (Channel != null)
		{
			if (Channel.Number != DefaultNumber && !Channel.Unlisted)
			{
				Debug.Log("NUMBER MISMATCH");
			}

			return Channel.Number;
		}

		return DefaultNumber;
	}
}
