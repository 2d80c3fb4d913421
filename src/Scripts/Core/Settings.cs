/*
 * Persists timing values to Timing.cf through JSONSetting. Settings.Awake loads the shared static
 * TimingSettings, and SaveAll writes it back. Loading copies fields into the existing instance, so
 * references to Settings.Timing stay valid.
 */
using System;
using UnityEngine;

[Serializable]
public class TimingSettings : JSONSetting
{
	protected override string FileName { get { return "Timing.cf"; } }

	public float LastChannelRecord = 0;

	public void Load()
	{
		TimingSettings setting = LoadCopy<TimingSettings>();
		// If no stored copy loads, the current defaults are written out instead.
		if (setting == null)
		{
			Save();
			return;
		}
		LoadCopy(setting);
	}

	/// <summary>
	/// Each persisted field must be copied here, or it will be saved but never loaded.
	/// </summary>
	private void LoadCopy(TimingSettings other)
	{
		HoldToQuit = other.HoldToQuit;
		SaveFavorite = other.SaveFavorite;
		HistoryRecord = other.HistoryRecord;
		LastChannelRecord = other.LastChannelRecord;
		ChannelSwitchAuto = other.ChannelSwitchAuto;
		XCodeAuto = other.XCodeAuto;
		OtherCodeAuto = other.OtherCodeAuto;
		ShowMessage = other.ShowMessage;
	}

	public float HoldToQuit = 1f;
	public float SaveFavorite = 1f;
	public float HistoryRecord = 1f;
	public float ChannelSwitchAuto = 1.1f;
	public float XCodeAuto = 4f;
	public float OtherCodeAuto = 300f;
	public float ShowMessage = 1f;
}

public class Settings : MonoBehaviour
{
	public static TimingSettings Timing = new TimingSettings();

	void Awake()
	{
		Timing.Load();
	}

	public void SaveAll()
	{
		Timing.Save();
	}
}
