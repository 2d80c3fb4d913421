/*
 * Keeps app-wide viewing settings: a static `current` instance set in Awake, a channels root
 * folder saved in PlayerPrefs, and a list of aspect ratios to cycle through. Awake replaces the
 * static default root with the saved value. UpdateChannelRoot stores a folder the user picks and
 * persists it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FakeTVSettings : MonoBehaviour
{
	public static FakeTVSettings current;

	// path to channels root
	public static string ChannelsRoot = "C:/Users/Viewer/Git/NO GITHUB/TV Simulator/Assets/Channels/";

	// one day
	public int shortChannelLengthMS = 24 * 60 * 60 * 1000;

	/// <summary>
	/// Cycle order for NextAspectRatio, which wraps from the last entry back to the first.
	/// </summary>
	public List<Vector2> aspectRatios = new List<Vector2>() {
		Vector2.zero,
		new Vector2(4f, 3f),
		new Vector2(16f, 9f),
		new Vector2(16f, 10f),
		new Vector2(4f, 4f)
	};
	public Vector2 aspectRatio = Vector2.zero;

	// Change the path to the channels root based on FileBrowser
	public static void UpdateChannelRoot()
    {
		string folder = FileBrowser.OpenFolder("Locate Channels Folder", ChannelsRoot);
		// A null result leaves both the static root and the saved preference unchanged.
		if (folder == null)
			return;
		ChannelsRoot = folder + "\\";
		PlayerPrefs.SetString("ChannelsRoot", ChannelsRoot);
		PlayerPrefs.Save();
    }

	// Awake
	void Awake()
	{
		current = this;

		// With no saved key, the root becomes "C:/".
		ChannelsRoot = PlayerPrefs.GetString("ChannelsRoot", "C:/");
    }

	// set the next aspect ratio
	public Vector2 NextAspectRatio()
	{
		// With five entries, a match at index 4 wraps to index 0. If the current ratio is not in
		// the list, the first entry is chosen. An empty list returns zero and leaves aspectRatio
		// untouched.
		for (int i = 0; i < aspectRatios.Count; i++)
		{
			if (aspectRatios[i] == aspectRatio)
			{
				int next = i + 1;
				if (next >= aspectRatios.Count)
					next = 0;
				aspectRatio = aspectRatios[next];
				return aspectRatios[next];
			}
		}
		if (aspectRatios.Count > 0)
		{
			aspectRatio = aspectRatios[0];
			return aspectRatios[0];
		}
		return Vector2.zero;
	}
}
