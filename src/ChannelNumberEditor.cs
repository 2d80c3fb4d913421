/*
 * Builds the numbers editor toolbar at Start by instantiating one themed button per action into
 * the reorderable list's content, in display order. Buttons with empty names and no-op actions act
 * as spacers. Actions work through the numbered and unlisted ClickyNumbersEditor lists and through
 * the Channels, tuner and interface objects found by type at Start. Every button that switches to
 * another menu page also clears scanOnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;
using System.Linq;
using TMPro;

public class ChannelNumberEditor : MonoBehaviour {

	public Button buttonPrefab;
	public ClickyNumbersEditor clickyNumberedChannelsList;
	public ClickyNumbersEditor clickyUnlistedChannelsList;
	public ReorderableList buttonList;

	public ChannelSwitch channelSwitch;

	public int extraNumberedChannels = 10;

	bool scanOnDisable = true;

	FakeTVTuner tuner;
	FakeTVInterface ui;
	Channels channels;

	void Start(){
		tuner = GameObject.FindObjectOfType<FakeTVTuner>();
		ui = GameObject.FindObjectOfType<FakeTVInterface>();
		channels = GameObject.FindObjectOfType<Channels>();

		AddButton("Sync", () => {
			clickyNumberedChannelsList.Regenerate();
			clickyUnlistedChannelsList.Regenerate();
		});

		AddButton("New", () => {
			channels.NewChannel();
			scanOnDisable = false;
			Menus.SwitchPage(MenuPage.PLAYLIST);
		});

		AddButton("Open", () => {
			tuner.OpenChannel();
			scanOnDisable = false;
			Menus.SwitchPage(MenuPage.PLAYLIST);
		});

		AddButton("", () => {});

		// Edit and Play both take the numbered list's selection first and fall back to the
		// unlisted list. They do nothing when neither selection holds a channel, and they differ
		// only in the page they open.
		AddButton("Edit", () => {
			TVGuideChannelWrapper first = GetFirstSelected();

			if(first != null && first.Channel != null){
				channelSwitch.SwitchChannel(first.Channel);
				scanOnDisable = false;
				Menus.SwitchPage(MenuPage.PLAYLIST);
			}
		});

		AddButton("Play", () => {
			TVGuideChannelWrapper first = GetFirstSelected();

			if(first != null && first.Channel != null){
				Debug.Log(first.Channel.Name);
				Debug.Log(channelSwitch);

				channelSwitch.SwitchChannel(first.Channel);
				scanOnDisable = false;
				Menus.SwitchPage(MenuPage.OVERLAY);
			}

		});

		AddButton("", () => {});

		// The Where filter accepts every wrapper, so the whole multi-selection is passed on. The
		// sequence is materialised with ToList before Channels receives it, and both lists are
		// regenerated afterwards so each row reflects the move.
		AddButton("Unlist", () => {
			IEnumerable<Channel> sel = clickyNumberedChannelsList
				.GetMultiSelected()
				.Where((wrapper) => { return true; })
				.Select((wrapper) => { return wrapper.Channel; });

			FindObjectOfType<Channels>().UnlistChannels(sel.ToList());

			clickyNumberedChannelsList.Generate();
			clickyUnlistedChannelsList.Generate();
		});

		AddButton("Relist", () => {
			IEnumerable<Channel> sel = clickyUnlistedChannelsList
				.GetMultiSelected()
				.Where((wrapper) => { return true; })
				.Select((wrapper) => { return wrapper.Channel; });
			FindObjectOfType<Channels>().ListChannels(sel.ToList());

			clickyNumberedChannelsList.Generate();
			clickyUnlistedChannelsList.Generate();
		});

		AddButton("", () => {});

		AddButton("Errors", () => {
			StartCoroutine(ErrorsCOR());
		});

		AddButton("", () => {});

		AddButton("Export List", () => {
			FindObjectOfType<Channels>().ExportListFile();
		});

		AddButton("Import List", () => {
			FindObjectOfType<Channels>().ImportListFile();
		});
	}

	/// <summary>
	/// Visits every scanned channel in turn: it checks warnings, waits a frame, checks errors, then
	/// waits 0.1 seconds. Fifty channels therefore take at least five seconds.
	/// </summary>
	IEnumerator ErrorsCOR(){
		foreach(Channel channel in channels.AllScannedChannels){
			channel.HasAnyWarning();
			yield return null;
			channel.HasAnyError();
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Only a null action disables the button. Spacers pass an empty lambda, so they stay enabled
	/// and clicking them does nothing.
	/// </summary>
	Button AddButton(string name, System.Action action){
		Button button = Instantiate(buttonPrefab, buttonList.Content);

		button.image.color = Theme.GetColor("NumbersEditorBackground");
		button.enabled = action != null;

		TextMeshProUGUI label = button.GetComponentInChildren<TextMeshProUGUI>();
		label.text = name;
		label.color = Theme.GetColor("NumbersEditorText");

		button.onClick.AddListener(() => {
			action();
		});

		return button;
	}

	/// <summary>
	/// Returns the numbered list's single selection if there is one; otherwise returns the unlisted
	/// list's selection, which may be null.
	/// </summary>
	TVGuideChannelWrapper GetFirstSelected(){
		TVGuideChannelWrapper numbered = clickyNumberedChannelsList.GetSelected();
		if(numbered != null)
			return numbered;

		return clickyUnlistedChannelsList.GetSelected();
	}
}
