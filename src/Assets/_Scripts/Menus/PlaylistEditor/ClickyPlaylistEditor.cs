using System.Collections.Generic;
using UnityEngine;

public class ClickyPlaylistEditor : MultiSelectableClickyList<PlaylistEntryWrapper, ClickyPlaylistEditorEntry>
{
	[Header("Reorder")]
	public bool dragAndDrop;

	// Wraps the channel's playlist entries.
	public void UpdateList(Channel channel)
	{
		Data.Clear();
		foreach (PlaylistEntry entry in channel.playlist)
		{
			Data.Add(new PlaylistEntryWrapper(entry));
		}
		Regenerate();
	}

	// The PlaylistEditor changes entries in place (delete, flag, lengths), so the rows follow every frame.
	protected override void Update()
	{
		base.Update();
		Regenerate();
	}

	public void MoveEntryToBottom(PlaylistEntryWrapper wrapper)
	{
		// A wrapper not in the list is just appended.
		Data.Remove(wrapper);
		Data.Add(wrapper);
		Regenerate();
	}

	// Scrolls so that the given index is the top row (as far as the list goes).
	public void ScrollToNumber(int index, bool select)
	{
		ScrollPosition = index;
		Regenerate();

		if (select && index >= 0 && index < Data.Count)
		{
			lastTargetTouched = Data[index];
			Data[index].Selected = true;
		}
	}

	// Moves the selected entries (or the dragged one) to the position of the row they were dropped on.
	protected override void OnDropDisplay(ClickyPlaylistEditorEntry dragged, ClickyPlaylistEditorEntry target)
	{
		if (!dragAndDrop) { return; }

		List<PlaylistEntryWrapper> moving = GetMultiSelected();
		// With nothing selected, only the dragged row moves.
		if (moving.Count == 0 && dragged.Target != null)
		{
			moving.Add(dragged.Target);
		}
		if (moving.Count == 0) { return; }

		// A row without a target drops at the end.
		int index = target.Target != null ? Data.IndexOf(target.Target) : Data.Count;
		// Example: a,b,c,d,e with moving a,c dropped on d (index 3): two lie above, so index 1;
		// b,d,e becomes b,a,c,d,e.
		index -= Data.GetRange(0, index).FindAll(moving.Contains).Count; // rows above the target move out
		Data.RemoveAll(moving.Contains);
		Data.InsertRange(index, moving);
		Regenerate();
	}
}
