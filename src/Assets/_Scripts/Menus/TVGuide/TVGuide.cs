/*
 * A scrollable TV guide that wraps each numbered channel, keeps one row highlighted and switches
 * the tuner to it. Data is rebuilt from Channels at Start and again whenever a channel scan fires,
 * and each wrapper's DefaultNumber is set to its list index. Both Open and keyboard navigation go
 * through ScrollToNumber, which selects the row and so sets lastTargetTouched, the anchor that
 * Scroll steps from.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using RW;

public class TVGuide : SelectableClickyList<TVGuideChannelWrapper, TVGuideEntry>
{
	private FakeTVTuner tuner;
	private System.Action onScanForChannels;
	public bool IsOpen;
	const float targetPercent = 0.33f;

	// Update the channels from the Channels Script.
	public void UpdateList()
	{
		List<Channel> channels = FindObjectOfType<Channels>().NumberedChannels;

		Data.Clear();

		int count = channels.Count;
		for (int i = 0; i < count; i++)
		{
			Data.Add(new TVGuideChannelWrapper(channels[i], i));
		}
	}

	private void Start()
	{
		tuner = GameObject.FindObjectOfType<FakeTVTuner>();
		UpdateList();
		Regenerate();

		// The lambda is kept in a field so that OnDestroy can remove the same delegate from the
		// static event.
		Channels.OnScanForChannels += onScanForChannels = () =>
		{
			UpdateList();
			Regenerate();
		};
	}

	private void OnDestroy()
	{
		Channels.OnScanForChannels -= onScanForChannels;
	}

	protected override void Update()
	{
		if (IsOpen)
		{
			base.Update();

			if (RW.Input.GetButtonDown("up") || RW.Input.GetButtonDown("left") || RW.Input.GetButtonDown("channelUp"))
			{
				Scroll(-1, false);
			}

			if (RW.Input.GetButtonDown("down") || RW.Input.GetButtonDown("right") || RW.Input.GetButtonDown("channelDown"))
			{
				Scroll(1, false);
			}

			if (RW.Input.GetButtonDown("enter"))
			{
				Scroll(0, true);
			}
		}
	}

	public void Open()
	{
		Debug.Log("Tuner: " + tuner);
		Debug.Log("CurrentChannel: " + tuner.currentChannel);
		ScrollToNumber(tuner.currentChannel.Number);
		LayoutGroup.gameObject.SetActive(true);
		IsOpen = true;
	}

	public void Close()
	{
		LayoutGroup.gameObject.SetActive(false);
		IsOpen = false;
	}

	public void ScrollToNumber(int channel)
	{
		// Places the channel about a third of the way down the visible rows: with 10 displays,
		// target is 3, so channel 12 gives ScrollPosition 9. The channel number then also serves
		// as the Data index, clamped to the list's range.
		int target = (int)(Displays.Count * targetPercent);
		ScrollPosition = channel - target;
		Scroll(0);

		SingleSelect(Data[Mathf.Clamp(channel, 0, Data.Count - 1)]);
	}

	// Move the selection by the given distance, optionally switching to that channel.
	public void Scroll(int distance, bool instaswitch)
	{
		// Steps from the list index of the last touched entry, so lastTargetTouched must already
		// be set, as Open does through ScrollToNumber.
		int idx = lastTargetTouched.DefaultNumber + distance;

		if (idx > 0 && idx < Data.Count)
		{
			TVGuideChannelWrapper next = Data[idx];
			ScrollToNumber(next.GetNumber());

			if (instaswitch)
			{
				// AutoClose runs before the switch and compares against the newly selected entry.
				// Enter on the channel already playing therefore returns to the overlay; otherwise
				// the guide stays open.
				AutoClose();
				tuner.SwitchChannel(next.GetNumber());
			}
		}
	}

	// Automatically close the guide.
	public void AutoClose()
	{
		if (tuner.currentChannelNumber == lastTargetTouched.GetNumber())
		{
			Menus.SwitchPage(MenuPage.OVERLAY);
		}
	}
}
