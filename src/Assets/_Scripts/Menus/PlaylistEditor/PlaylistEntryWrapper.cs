/*
 * Pairs a playlist entry with a selection flag for selectable lists.
 */
using UnityEngine;

public class PlaylistEntryWrapper : ISelectable
{
	public PlaylistEntry Entry;
	public bool Selected { get; set; }

	public PlaylistEntryWrapper(PlaylistEntry entry)
	{
		Entry = entry;
	}
}
