/*
 * Polls the debug buttons each frame and runs a one-shot tool for each one pressed. Scene objects
 * such as Channels, FakeTVTuner and ChannelSwitch are looked up with FindObjectOfType at the
 * moment of use. Longer tools run as coroutines, so their waits and per-channel work spread over
 * frames instead of blocking Update. Settings written to PPrefs are saved immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugInputs : MonoBehaviour
{
	public string path;
	public int FullscreenState;
	/// <summary>
	/// Counts Debug8 presses toward the prefs reset. It is not cleared between presses, so the
	/// three presses may be spread over any length of time; it returns to 0 only when the reset
	/// fires.
	/// </summary>
	public int resetcount;

    /// <summary>
    /// Returns the longest common prefix by growing a length i while both strings still agree; for
    /// "abcd" and "abxy" the loop stops after i = 2 and returns "ab". An empty argument, or a
    /// mismatch at the first character, gives string.Empty.
    /// </summary>
    public static string sharedSubstring(string string1, string string2)
    {
        string result = string.Empty;
        for (int i = 1; i <= string1.Length && i <= string2.Length && string1.Substring(0, i) == string2.Substring(0, i); i++)
        {
            result = string1.Substring(0, i);
        }
        return result;
    }

	/*
	1 = Toggle VLC Logging PPref
	2 = Open Logs Folder in AppData
	3 = Collective Metrics
	4 = Screenshot Every Channel
    5 = Cycle Through Channels (No Screenshots)
	6 = Smart Update All
	7 = Compare Playlist Lengths Of Two Channels
	8 = Reset Player Prefs (press three times)
	9 = Baby Wipe: Remove Tags
	10 = Open Current Channel Folder
	*/
	void Update()
	{
		if (RW.Input.GetButtonDown("Debug1"))
		{
			// Only the stored flag is flipped and saved; nothing in this block changes the running
			// player.
			if (PPrefs.GetBool("LogVlcToConsole", false))
			{
                PPrefs.SetBool("LogVlcToConsole", false);
                PPrefs.Save();
                Debug.Log("Debug: Disable VLC Logging (requires restart.)");
			}
			else
			{
                PPrefs.SetBool("LogVlcToConsole", true);
                PPrefs.Save();
                Debug.Log("Debug: Enable VLC Logging (requires restart.)");
            }
		}

		// Open Logs Folder in AppData
		if (RW.Input.GetButtonDown("Debug2"))
		{
            Debug.Log("Debug: Open AppData Logs Folder");

            // The log folder path is built from the parent of the ApplicationData folder plus
            // LocalLow, the company name and the product name, joined with Windows-style
            // backslashes.
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			string pathToLogs = System.IO.Directory.GetParent(path) + @"\LocalLow\" + Application.companyName + @"\" + Application.productName;

			Debug.Log(pathToLogs);

			ExplorerWindow.Launch(pathToLogs);
		}

		if (RW.Input.GetButtonDown("Debug3"))
		{
			StartCoroutine(GetBigMetricsCOR());
		}

		// Screenshot Every Channel
		if (RW.Input.GetButtonDown("Debug4"))
		{
			Debug.Log("Debug: Screenshot Every Channel");
			// Each press starts an independent coroutine, so a second press runs another channel
			// walk alongside the first.
			StartCoroutine(CycleThroughChannelsCOR());
		}

		// Without Screenshots.
		if (RW.Input.GetButtonDown("Debug5"))
		{
			Debug.Log("Debug: Cycle Through Channels (No Screenshots)");
			StartCoroutine(CycleThroughChannelsNoScreenshotCOR());
		}

		// Smart Update All
		if (RW.Input.GetButtonDown("Debug6"))
		{
			Debug.Log("Debug: Smart Update All");
			FindObjectOfType<Channels>().SmartUpdateAll();
		}

		// Compare the playlist lengths of two channels
		if (RW.Input.GetButtonDown("Debug7"))
		{
			var extensions = new[]
			{
				new SFB.ExtensionFilter("All Files", "*")
			};

			var paths1 = FileBrowser.OpenFilePanel("Open Channel", FindObjectOfType<Channels>().GetChannelsFolder(), "tv", false);
			var paths2 = FileBrowser.OpenFilePanel("Open Channel 2", "", extensions, true);
			// If either panel returns no paths, Update returns here, and the Debug8 to Debug10
			// checks below are skipped for this frame.
			if (paths1.Length == 0 || paths2.Length == 0)
				return;

			Channel channel1 = Serializer.DeserializeFromString<Channel>(System.IO.File.ReadAllText(paths1[0]));
			Channel channel2 = Serializer.DeserializeFromString<Channel>(System.IO.File.ReadAllText(paths2[0]));

			// Only the common prefix of the two playlists is compared: with 40 and 42 entries,
			// indices 0 to 39 are checked and the count difference is reported separately.
			int length = Mathf.Min(channel1.playlist.Count, channel2.playlist.Count);

			if (channel1.playlist.Count != channel2.playlist.Count)
			{
				Debug.LogError("Playlists are different lengths!");
			}

			for (int j = 0; j < length; j++)
			{
				PlaylistEntry p1 = channel1.playlist[j];
				PlaylistEntry p2 = channel2.playlist[j];

				// Entries are paired by position, not by file name, so one inserted entry shifts
				// every later comparison.
				if (p1.Length != p2.Length)
				{
					Debug.LogError(p1.FileName + " (" + p2.FileName + ") has length mismatch");
				}
			}
		}

		// Reset Player Prefs after three presses
		if (RW.Input.GetButtonDown("Debug8"))
		{
			resetcount++;
			Debug.Log("Debug: Reset Player Prefs " + resetcount);

			// The first two presses only log the count; the third deletes both Unity PlayerPrefs
			// and the PPrefs store and restarts the count at 0.
			if (resetcount >= 3)
			{
				resetcount = 0;
				Debug.Log("Debug: Resetting Player Prefs!");
				PlayerPrefs.DeleteAll();
				Debug.Log("Debug: Resetting PPrefs!");
				PPrefs.DeleteAll();
			}
		}

        // BABY WIPE: Remove Tags
        if (RW.Input.GetButtonDown("Debug9"))
        {
            Debug.Log("Debug9: Baby Wipe");

			Channels channels = FindObjectOfType<Channels>();

			// Refuses when more than 100 scanned channels are loaded, although exactly 100 still
			// proceeds; the return also skips the Debug10 check for this frame.
			if (channels.AllScannedChannels.Count > 100)
			{
				Debug.LogError("I ABSOLUTELY AM NOT RUNNING THE BABY WIPE ON THE MAIN CHANNEL LIST");
				return;
			}

			// Windows roots are generated before saving on the Windows player or editor; other
			// platforms save without this step.
			if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
			{
				FindObjectOfType<Paths>().GenerateWindowsRoots();
			}

			// Each channel loses all its tags and has its scramble level set to 0, then is saved
			// with Save(false) one channel at a time.
			foreach (Channel channel in channels.AllScannedChannels)
			{
				channel.Tags.Clear();
				channel.ScrambleCodeLevel = 0;
				channel.Save(false);
			}
        }

        // Open the current channel's folder
        if (RW.Input.GetButtonDown("Debug10"))
        {
			ExplorerWindow.Launch(FindObjectOfType<FakeTVTuner>().currentChannel.WindowsPath);
        }
    }

	IEnumerator StupidCOR()
	{
		yield return null;
		Debug.Log("Next frame is here!");
		ChannelSwitch channel = FindObjectOfType<ChannelSwitch>();
		channel.SwitchChannel(channel.TunerChannelNumber + 1);
	}

	/// <summary>
	/// Mutes through OverlayInterface and waits 2 s. Then, for every integer from the tuner's
	/// current number up to maxChannelNumber inclusive, it switches, waits the before delay
	/// (default 1.5 s), captures a screenshot and waits the after delay (default 0.5 s). Starting
	/// on 5 with a maximum of 10 visits 6 numbers in about 2 + 6 × 2 = 14 s.
	/// </summary>
	IEnumerator CycleThroughChannelsCOR()
	{
		float initial = 2f;
		float next = PPrefs.GetFloat("autoScreenshotWaitAfterScreenshot", 0.5f);
		float nextSS = PPrefs.GetFloat("autoScreenshotWaitBeforeScreenshot", 1.5f);

		FakeTVTuner tuner = FindObjectOfType<FakeTVTuner>();
		ChannelSwitch channels = FindObjectOfType<ChannelSwitch>();
		Channels allChannels = FindObjectOfType<Channels>();

		FindObjectOfType<OverlayInterface>().SetVolume(0, false);

		Screenshots ss = FindObjectOfType<Screenshots>();

		yield return new WaitForSeconds(initial);
		for (int i = tuner.currentChannelNumber; i < allChannels.maxChannelNumber + 1; i++)
		{
			Debug.Log("Switching to " + i);
			channels.SwitchChannel(i);
			yield return new WaitForSeconds(nextSS);
			ss.Screenshot();
			yield return new WaitForSeconds(next);
		}
	}

	/// <summary>
	/// Uses the same walk and timing as CycleThroughChannelsCOR without the capture; the two delays
	/// run back to back, so each channel shows for their sum, 2 s with the defaults.
	/// </summary>
	IEnumerator CycleThroughChannelsNoScreenshotCOR()
	{
		float initial = 2f;
		float next = PPrefs.GetFloat("autoScreenshotWaitAfterScreenshot", 0.5f);
		float nextSS = PPrefs.GetFloat("autoScreenshotWaitBeforeScreenshot", 1.5f);

		FakeTVTuner tuner = FindObjectOfType<FakeTVTuner>();
		ChannelSwitch channels = FindObjectOfType<ChannelSwitch>();
		Channels allChannels = FindObjectOfType<Channels>();

		FindObjectOfType<OverlayInterface>().SetVolume(0, false);

		Screenshots ss = FindObjectOfType<Screenshots>();

		yield return new WaitForSeconds(initial);
		for (int i = tuner.currentChannelNumber; i < allChannels.maxChannelNumber + 1; i++)
		{
			Debug.Log("Switching to " + i);
			channels.SwitchChannel(i);
			yield return new WaitForSeconds(nextSS);
			yield return new WaitForSeconds(next);
		}
	}

	void GetAudioData()
	{
		Debug.Log("Debug: List Audio Tracks");

		FakeTVTuner tuner = FindObjectOfType<FakeTVTuner>();

		string path = FileBrowser.SaveFilePanel("Export Audio Track List", "", "audiotracks", "csv");
		if (path == "")
			return;


		System.IO.StreamWriter writer;
		if (System.IO.File.Exists(path))
		{
			writer = System.IO.File.AppendText(path);
		}
		else
		{
			writer = System.IO.File.CreateText(path);
		}

		Dictionary<string, List<string>> results = new Dictionary<string, List<string>>();
		List<string> currentAudioTracks = new List<string>();

		writer.Write(tuner.currentChannel.Name + ",");
		if (!results.ContainsKey(tuner.currentChannel.Name))
		{
			results.Add(tuner.currentChannel.Name, new List<string>());
		}

		int audioCount = tuner.player.GetAudioTracksCount();

		for (int i = 1; i < audioCount; i++)
		{
			currentAudioTracks.Add(tuner.player.GetAudioTrackName(i));
			Debug.Log(currentAudioTracks[currentAudioTracks.Count - 1]);
			writer.Write(currentAudioTracks[currentAudioTracks.Count - 1] + ",");
		}

		writer.WriteLine();
		writer.Flush();
		writer.Close();
	}

	IEnumerator CycleThroughChannelsForAudioDataCOR()
	{
		float initial = 2f;
		float next = PPrefs.GetFloat("autoScreenshotWaitAfterScreenshot", 0.5f);
		float nextSS = PPrefs.GetFloat("autoScreenshotWaitBeforeScreenshot", 1.5f);

		FakeTVTuner tuner = FindObjectOfType<FakeTVTuner>();
		ChannelSwitch channels = FindObjectOfType<ChannelSwitch>();
		Channels allChannels = FindObjectOfType<Channels>();

		string path = FileBrowser.SaveFilePanel("Export Audio Track List", "", "audiotracks", "csv");
		if (path == "")
			yield break;


		System.IO.StreamWriter writer;
		if (System.IO.File.Exists(path))
		{
			writer = System.IO.File.AppendText(path);
		}
		else
		{
			writer = System.IO.File.CreateText(path);
		}

		Dictionary<string, List<string>> results = new Dictionary<string, List<string>>();

		yield return new WaitForSeconds(initial);
		for (int i = tuner.currentChannelNumber; i < allChannels.maxChannelNumber + 1; i++)
		{
			Debug.Log("Switching to " + i);
			channels.SwitchChannel(i);
			yield return new WaitForSeconds(nextSS);


			List<string> currentAudioTracks = new List<string>();

			writer.Write(tuner.currentChannel.Name + ",");
			if (!results.ContainsKey(tuner.currentChannel.Name))
			{
				results.Add(tuner.currentChannel.Name, new List<string>());
			}

			int audioCount = tuner.player.GetAudioTracksCount();

			for (int j = 1; j < audioCount; j++)
			{
				currentAudioTracks.Add(tuner.player.GetAudioTrackName(j));
				Debug.Log(currentAudioTracks[currentAudioTracks.Count - 1]);
				writer.Write(currentAudioTracks[currentAudioTracks.Count - 1] + ",");
			}

			writer.WriteLine();
			writer.Flush();

			yield return new WaitForSeconds(next);
		}
		writer.Close();
	}

	// THE ULTIMATE METRICS

	IEnumerator GetBigMetricsCOR()
	{
		Debug.Log("Debug: Collective Metrics");

		List<Channel> channels = FindObjectOfType<Channels>().NumberedChannels;

		// The totals are long so they can exceed int's limit, which is about 24.9 days when
		// counted in milliseconds.
		long grandTotalLength = 0;
		long grandTotalEntries = 0;
		long grandTotalBytes = 0;
		int grandTotalChannels = 0;

		// Counts only playable channels, skipping null slots, and yields one frame after each one
		// so that a long list is spread over many frames.
		foreach (Channel channel in channels)
		{
			if (channel != null)
			{
				if (channel.Playable)
				{
					Debug.Log("Getting Metrics: " + channel.Name);

					grandTotalChannels++;
					grandTotalLength += channel.TotalLength;
					grandTotalEntries += channel.playlist.Count;
					grandTotalBytes += channel.GetTotalSizeBytes();

					yield return null; // Come back next frame please
				}
			}
		}

		// The summed lengths are read as milliseconds: a total of 129,600,000 gives TotalDays =
		// 1.5.
		System.TimeSpan t = System.TimeSpan.FromMilliseconds(grandTotalLength);

		Debug.Log(grandTotalChannels + " total channels.");
		Debug.Log(grandTotalEntries + " total videos.");
		Debug.Log(t.TotalDays + " total days.");
		Debug.Log(grandTotalBytes + " total bytes.");
	}

	/// <summary>
	/// Logs the current Unix time in milliseconds. It then builds a fixed local DateTime, looks up
	/// the system time zone's UTC offset for it, and logs that instant as a DateTimeOffset and as
	/// Unix milliseconds.
	/// </summary>
	public void DumbTest()
	{
		Debug.Log(System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

		System.TimeZone localZone = System.TimeZone.CurrentTimeZone;

		var t1 = new System.DateTime(2025, 1, 1, 0, 0, 0, 1);

		Debug.Log(t1);
		Debug.Log(localZone.GetUtcOffset(t1));
		var t2 = new System.DateTimeOffset(t1, localZone.GetUtcOffset(t1));

		Debug.Log(t2);
		Debug.Log(t2.ToUnixTimeMilliseconds());
	}
}
