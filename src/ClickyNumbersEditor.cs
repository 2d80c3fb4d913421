/*
 * Lists the scene's Channels as a multi-select list, either each numbered slot with its index as
 * the number or each unlisted channel with its own Number. The list is rebuilt on Start, on enable
 * and after every channel scan. A drop renumbers channels through ReorderByPushing and then
 * rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClickyNumbersEditor : MultiSelectableClickyList<TVGuideChannelWrapper, TVGuideEntry>
{
	[Header("Channels")]
	public bool ShowUnlisted;

	private void Start()
	{
		Generate();
	}

	private void OnEnable()
	{
		// Paired with the removal in OnDisable, so scans made while this editor is disabled do not
		// rebuild it.
		Channels.OnScanForChannels += Generate;
		Generate();
	}

	private void OnDisable()
	{
		Channels.OnScanForChannels -= Generate;
	}

	// Reloads the numbered channels (empty numbers included) or the unlisted ones.
	public void Generate()
	{
		Channels channels = FindObjectOfType<Channels>();
		if (channels == null) { return; }

		Data.Clear();
		if (ShowUnlisted)
		{
			foreach (Channel channel in channels.UnlistedChannels)
			{
				Data.Add(new TVGuideChannelWrapper(channel, channel.Number));
			}
		}
		else
		{
			for (int i = 0; i < channels.NumberedChannels.Count; i++)
			{
				Data.Add(new TVGuideChannelWrapper(channels.NumberedChannels[i], i));
			}
		}
		Regenerate();
	}

	// Numbers the selected channels (or the dragged one) from the number they were dropped on.
	protected override void OnDropDisplay(TVGuideEntry dragged, TVGuideEntry target)
	{
		if (ShowUnlisted) { return; }

		List<Channel> moving = new List<Channel>();
		foreach (TVGuideChannelWrapper wrapper in GetMultiSelected())
		{
			if (wrapper.Channel != null)
			{
				moving.Add(wrapper.Channel);
			}
		}
		// When nothing is multi-selected, the drop falls back to the dragged entry alone, if it
		// holds a channel.
		if (moving.Count == 0 && dragged.Target != null && dragged.Target.Channel != null)
		{
			moving.Add(dragged.Target.Channel);
		}
		if (moving.Count == 0) { return; }

		// An empty row has no Target, so its number comes from its place on screen. With
		// ScrollPosition 20 and display index 3, the push starts at 23.
		int number = target.Target != null ? target.Target.DefaultNumber : ScrollPosition + Displays.IndexOf(target);
		FindObjectOfType<Channels>().ReorderByPushing(moving, number);
		Generate();
	}
}
