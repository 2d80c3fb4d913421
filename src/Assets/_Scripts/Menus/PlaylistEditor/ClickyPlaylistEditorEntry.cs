using UnityEngine;
using TMPro;
using UnityEngine.UI;
using RW;

public class ClickyPlaylistEditorEntry : MultiSelectableClickyDisplay<PlaylistEntryWrapper>
{
	[Header("Object References")]
	public TextMeshProUGUI NameText;
	public TextMeshProUGUI LengthText;
	public Image Background;

	private const string textColor = "ChannelEditorText";
	private const string textColorError = "ChannelEditorTextError";

	private const string bgColor = "ChannelEditorBackground";
	private const string bgColorFlagged = "ChannelEditorFlagged";

	private void Start()
	{
		Background.color = Theme.GetColor(bgColor);
	}

	// Attaches a target to this clicky entry and syncs/updates it.
	public override void SetTarget(PlaylistEntryWrapper target)
	{
		Target = target;
		SyncEntry();
	}

	// Blanks out this entry. This is called if the index is too low/high or if there is no data in that slot.
	public override void SetBlank()
	{
		Target = null;
		SyncEntry();
	}

	public override void Update()
	{
		base.Update();
	}

	// Syncs this entry to the attached playlist entry.
	private void SyncEntry()
	{
		// An empty slot clears both texts and restores the normal background.
		if (Target == null)
		{
			NameText.text = "";
			LengthText.text = "";
			Background.color = Theme.GetColor(bgColor);
			return;
		}

		// A wrapper without an entry leaves the text and colours that were shown before.
		if (Target.Entry != null)
		{
			PlaylistEntry entry = Target.Entry;

			if (entry.Flagged)
			{
				Background.color = Theme.GetColor(bgColorFlagged);
			}
			else
			{
				Background.color = Theme.GetColor(bgColor);
			}

			NameText.text = entry.Path;

			// Rooted takes precedence over local, and a path that is neither is underlined.
			if (entry.PathIsRooted)
			{
				NameText.fontStyle = FontStyles.Normal;
			}
			else if (entry.PathIsLocal)
			{
				NameText.fontStyle = FontStyles.Italic;
			}
			else
			{
				NameText.fontStyle = FontStyles.Underline;
			}

			if (entry.PathIsBroken)
			{
				NameText.color = Theme.GetColor(textColorError);
			}
			else
			{
				NameText.color = Theme.GetColor(textColor);
			}

			LengthText.text = entry.Length.ToString();

			// A zero or negative length is shown in the error colour.
			if (entry.Length <= 0)
			{
				LengthText.color = Theme.GetColor(textColorError);
			}
			else
			{
				LengthText.color = Theme.GetColor(textColor);
			}
		}
	}

	public void SelectEntry()
	{
		Select();
	}
}
