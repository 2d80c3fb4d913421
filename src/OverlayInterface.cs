/*
 * Drives the playback overlay. Each frame it polls named RW.Input buttons and applies channel,
 * file, track, aspect, fit and flag commands to the tuner's current channel. It also shows short
 * messages and a volume bar that vanish when their countdowns run out. Master volume and mute are
 * written to PPrefs on every change, while holding bodgeVolume sends the volume axis to the
 * channel's own volume instead. At Start, the aspect ratio list is loaded from PPrefs, with six
 * defaults, for NextAspectRatio to cycle through.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OverlayInterface : MonoBehaviour {

	public TextMeshProUGUI channelName;
	public TextMeshProUGUI channelMetrics;
	public TextMeshProUGUI displayVolume;
	public TextMeshProUGUI displayMute;

	public PlaylistEditor playlistEditor;

	public InputLine numbersLine;

	public Metrics metrics;

	float volume = 100;

	public float maxVolume = 250;

	/// <summary>
	/// Both timers count down in seconds every frame; while a timer is positive, its volume bar or
	/// message stays on screen.
	/// </summary>
	float showVolumeTimer;
	float showMessageTimer;

	public string Message;

	public float stickyness = 2;

	public bool showName;

	FakeTVTuner tuner;
	Channels channels;


	public MeshRenderer currentScreen;
	private AudioSource audio;

	bool mute;
	/// <summary>
	/// Counts frames while volume input is held. A change is applied only when the counter is 0, so
	/// a held key steps the volume once every volumeTickRate frames.
	/// </summary>
	int volumeTimer;

	void Start(){
		tuner = GameObject.FindObjectOfType<FakeTVTuner>();
		channels = GameObject.FindObjectOfType<Channels>();

		volume = PPrefs.GetFloat("Volume", 100);
		mute = PPrefs.GetBool("Mute", false);
		SetVolume(volume, mute);


		showVolumeTimer = PPrefs.GetFloat("ShowMessageTime", 1f);

		aspectRatios = PPrefs.GetJSON<List<AspectRatio>>("AspectRatios", new List<AspectRatio>{
			new AspectRatio(),
			new AspectRatio(4, 3),
			new AspectRatio(16, 9),
			new AspectRatio(16, 10),
			new AspectRatio(4, 4),
			new AspectRatio(9, 16)
		});
	}

	public int volumeTickRate = 3;

	void Update () {
		ProcessInput();

		showVolumeTimer -= Time.deltaTime;
		showMessageTimer -= Time.deltaTime;

		// When the timer has run out, Message itself is cleared, not just the label, so stale text
		// cannot reappear.
		if(showMessageTimer > 0){
			channelName.text = Message;
		}else{
			Message = "";
			channelName.text = Message;
		}

		// Draws a 100-character bar in layers of 100 volume units. Volume 80 gives 80 "|". Volume
		// 130 gives 30 ":" followed by 70 "|". Volume 250 gives 50 "|" followed by 50 ":".
		if(showVolumeTimer > 0){
			string text = "";
			for(int i = 0; i < 100; i++){

				if(i < volume - 200){
					text += "|";
				}else if(i < volume - 100){
					text += ":";
				}else if(i < volume){
					text += "|";
				}

			}

			displayVolume.text = text;


			displayVolume.color = mute ? Theme.GetColor("OverlayVolumeMutedText") : Theme.GetColor("OverlayVolumeText");

			displayVolume.gameObject.SetActive(true);
			displayMute.gameObject.SetActive(mute);
		}else{
			displayVolume.gameObject.SetActive(false);
			displayMute.gameObject.SetActive(false);
		}
	}

	public void ShowMessage(string message){
		showMessageTimer = PPrefs.GetFloat("ShowMessageTime", 1f);
		Message = message;
	}

	public void ShowChannel(){
		// Static or unplayable channels show an empty name, but the number line still shows the
		// channel number padded to two digits.
		if(!tuner.currentChannel.Static && tuner.currentChannel.Playable){
			ShowMessage(tuner.currentChannel.Name);
		}else{
			ShowMessage("");
		}

		numbersLine.ShowMessage(tuner.currentChannelNumber.ToString("00"));
	}

	void ProcessInput(){
		if(RW.Input.GetButtonDown("newChannel")){
			channels.NewChannel();
		}

		if(RW.Input.GetButtonDown("importVideos"))
			tuner.currentChannel.ImportVideos();

		if(RW.Input.GetButtonDown("importDirectory"))
			tuner.currentChannel.ImportDirectory();


		if(RW.Input.GetButtonDown("getData"))
			MetaDataScanner.Scan(tuner.currentChannel.playlist);

		if(RW.Input.GetButtonDown("openChannel")){
			tuner.OpenChannel();
		}

		if(RW.Input.GetButtonDown("saveAs")){
			tuner.currentChannel.SaveAs();
		}

		if(RW.Input.GetButtonDown("save")){
			tuner.currentChannel.Save();
		}

		if(RW.Input.GetButtonDown("scanChannels"))
			channels.ScanForChannels();


		if(RW.Input.GetButtonDown("explorer"))
			if(tuner.currentChannel.Playable)
				ExplorerWindow.Launch(tuner.currentChannel.CurrentEntry.WindowsDirectory);

		if(RW.Input.GetButtonDown("vlc"))
			if(tuner.currentChannel.Playable)
				ExplorerWindow.Launch(tuner.currentChannel.CurrentEntry.WindowsPath);

		// Subtitle tracks wrap back to 0 past the player's count, but audio tracks wrap to 1. With
		// three audio tracks the cycle is 1, 2, 1, so index 0 is never reached by this button.
		if(RW.Input.GetButtonDown("subtitles")){
			int subtitleTrack = tuner.currentChannel.SubtitleTrack + 1;
			if(subtitleTrack >= tuner.player.GetSubtitleTracksCount()){
				subtitleTrack = 0;
			}
			string message = tuner.SetSubtitleTrack(subtitleTrack, true);
			ShowMessage(message);
		}

		if(RW.Input.GetButtonDown("audioTrack")){
			int audioTrack = tuner.currentChannel.AudioTrack + 1;
			int startTrack = 1;
			if(audioTrack >= tuner.player.GetAudioTracksCount()){
				audioTrack = startTrack;
			}
			string message = tuner.SetAudioTrack(audioTrack, true);
			ShowMessage(message);
		}

		if(RW.Input.GetButtonDown("aspect")){
			AspectRatio aspect = NextAspectRatio();
			SetAspectRatio(aspect);
		}

		if(RW.Input.GetButtonDown("freeAspect")){
			AspectRatio aspect = new AspectRatio();
			SetAspectRatio(aspect);
		}

		if(RW.Input.GetButtonDown("fit")){
			FitMode next = FitModes.Next(tuner.currentChannel.FitMode);
			SetFitMode(next);
		}

		if(RW.Input.GetButtonDown("letterbox")){
			SetFitMode(FitMode.LETTERBOX);
		}

		if(RW.Input.GetButtonDown("crop")){
			SetFitMode(FitMode.CROP);
		}

		if(RW.Input.GetButtonDown("stretch")){
			SetFitMode(FitMode.STRETCH);
		}

		// Both flag toggles save the whole channel immediately, whether the flag belongs to the
		// channel or to its current entry.
		if(RW.Input.GetButtonDown("flag")){
			tuner.currentChannel.Flagged = !tuner.currentChannel.Flagged;
			tuner.currentChannel.Save();

			if(tuner.currentChannel.Flagged)
				ShowMessage("FLAGGED");
			else
				ShowMessage("UN-FLAGGED");
		}

		if(RW.Input.GetButtonDown("flagFile")){
			tuner.currentChannel.CurrentEntry.Flagged = !tuner.currentChannel.CurrentEntry.Flagged;
			tuner.currentChannel.Save();

			if(tuner.currentChannel.CurrentEntry.Flagged)
				ShowMessage("FLAGGED FILE");
			else
				ShowMessage("UN-FLAGGED FILE");
		}

		if(RW.Input.GetButtonDown("exportChannel")){
			Exporter.ExportChannel(tuner.currentChannel);
		}

		if(RW.Input.GetButtonDown("mute")){
			mute = !mute;
			SetVolume(volume, mute);
		}

		// When the volume axis equals the wheel axis, the input is treated as wheel input and
		// skips the tick throttle. At exactly 100, an upward step smaller than stickyness is
		// dropped: with stickyness 2, a step of 1 is ignored and a step of 2 passes.
		float volumeInput = RW.Input.GetAxis("volume");

		float mouseInput = RW.Input.GetAxis("wheel");

		if(volume == 100 && volumeInput > 0 && volumeInput == mouseInput && !RW.Input.GetButton("bodgeVolume") && Mathf.Abs(volumeInput) < stickyness){
			volumeInput = 0;
		}

		if(volumeInput != 0)
		{
			if(volumeTimer == 0 || volumeInput == mouseInput){
				if(RW.Input.GetButton("bodgeVolume")){
					float newVolume = tuner.currentChannel.VolumePercent + volumeInput;
					SetChannelVolume(newVolume);
				}else{
					// Master volume is clamped to 0..maxVolume and then rounded. At the default
					// maximum, 249.6 plus 1 gives 250, and 99.6 plus 0.5 gives 100.
					volume += volumeInput;
					volume = Mathf.Clamp(volume, 0, maxVolume);
					volume = Mathf.Round(volume);
					SetVolume(volume, mute);
				}
			}
		}

		if(volumeInput != 0){
			volumeTimer += 1;
			if(volumeTimer >= volumeTickRate){
				volumeTimer = 0;
			}
		}else{
			volumeTimer = 0;
		}
	}

	public List<AspectRatio> aspectRatios = new List<AspectRatio>();

	public AspectRatio aspectRatio = new AspectRatio();

	/// <summary>
	/// A 0:0 ratio is announced as free aspect; any other ratio is shown as, for example, "16 : 9".
	/// This method does not update the aspectRatio field, so the free aspect button leaves the
	/// cycle position unchanged.
	/// </summary>
	public void SetAspectRatio(AspectRatio aspect){
		foreach(AspectRatio a in aspectRatios){
			Debug.Log("AspectRatio: " + a.ToVector2());
		}

		Debug.Log("SetAspectRatio: " + aspect.ToVector2());

		tuner.SetAspectRatio(aspect, true);
		if(aspect.x == 0 && aspect.y == 0){
			ShowMessage("Free Aspect");
		}else{
			ShowMessage(aspect.x + " : " + aspect.y);
		}
	}

	/// <summary>
	/// Steps from the current ratio to the next list entry, wrapping at the end. If no entry Equals
	/// the current ratio, it restarts at the first entry. An empty list returns a new default ratio
	/// and leaves the stored one unchanged.
	/// </summary>
	public AspectRatio NextAspectRatio(){
		for(int i = 0; i < aspectRatios.Count; i++){
			if(aspectRatios[i].Equals(aspectRatio)){
				int index = i + 1;
				if(index >= aspectRatios.Count)
					index = 0;

				aspectRatio = aspectRatios[index];
				return aspectRatios[index];
			}
		}

		if(aspectRatios.Count > 0){
			aspectRatio = aspectRatios[0];
			return aspectRatios[0];
		}

		return new AspectRatio();
	}

	/// <summary>
	/// Each call restarts the volume bar timer and saves both the volume and mute values.
	/// </summary>
	public void SetVolume(float volume, bool mute){
		showVolumeTimer = PPrefs.GetFloat("ShowMessageTime", 1f);
		tuner.SetVolume(volume, mute);
		PPrefs.SetFloat("Volume", volume);
		PPrefs.SetBool("Mute", mute);
		PPrefs.Save();
	}

	/// <summary>
	/// Channel volume is clamped to 0..300 percent. The master volume is then reapplied with the
	/// current mute state.
	/// </summary>
	public void SetChannelVolume(float volumePercent){
		volumePercent = Mathf.Clamp(volumePercent, 0, 300);

		ShowMessage("Channel Volume " + volumePercent + "%");

		tuner.SetChannelVolume(volumePercent);
		tuner.SetVolume(volume, mute);
	}

	private void SetFitMode(FitMode mode){
		ShowMessage(FitModes.Name(mode));
		tuner.SetFitMode(mode, true);
	}
}
