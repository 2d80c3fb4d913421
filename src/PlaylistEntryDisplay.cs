/*
 * Draws one playlist entry row every frame from its entry: the path and length text, drag
 * permission taken from the parent PlaylistEditor's Reorderable flag, and theme colours. Flagged
 * entries use the flagged background, and selection multiplies a tint on top. A broken path, or a
 * length of zero or less, turns that text to the error colour, and paths that are not rooted are
 * underlined.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class PlaylistEntryDisplay : MonoBehaviour {

	public TextMeshProUGUI path;
	public TextMeshProUGUI time;

	public Image background;

	public PlaylistEntry entry;

	public bool selected = false;

	const string bgstring = "ChannelEditorBackground";
	const string flaggedstring = "ChannelEditorFlagged";
	const string selectedstring = "ChannelEditorSelected";
	const string textstring = "ChannelEditorText";
	const string texterrorstring = "ChannelEditorTextError";

	PlaylistEditor editor;
	ReorderableListElement element;

	void Start() {
		editor = GetComponentInParent<PlaylistEditor>();
		element = GetComponent<ReorderableListElement>();
	}

	void Update () {
		path.text = entry.Path;
		time.text = entry.Length.ToString();
		element.IsGrabbable = editor.Reorderable;

		Color bg = entry.Flagged ? Theme.GetColor(flaggedstring) : Theme.GetColor(bgstring);
		background.color = selected ? bg * Theme.GetColor(selectedstring) : bg;
		path.color = entry.PathIsBroken ? Theme.GetColor(texterrorstring) : Theme.GetColor(textstring) ;
		time.color = entry.Length <= 0 ? Theme.GetColor(texterrorstring) : Theme.GetColor(textstring) ;
		path.fontStyle = entry.PathIsRooted ? TMPro.FontStyles.Normal : TMPro.FontStyles.Underline;
	}

	public void HandleClick(){

	}
}
