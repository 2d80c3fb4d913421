/*
 * Renders one channel row in the numbers editor. Each frame, Update refreshes the name text and
 * theme colours, but only when the assigned channel has changed or is null. It then writes the
 * slot number and paints the background. CheckAll runs three checks in order (warnings, errors,
 * flags), and each can overwrite the stored background colour, so a flagged channel shows the flag
 * colour over an error colour, and an error colour over a warning colour. The selection tint is
 * multiplied on top at paint time.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using TMPro;

[ExecuteInEditMode]
public class ChannelDisplay : MonoBehaviour {

	public TextMeshProUGUI nameLabel;
	public TextMeshProUGUI numberLabel;

	public Image background;

	public Channel channel;

	public bool selected = false;

	ChannelNumberEditor editor;
	ReorderableListElement element;

	Channel cachedChannel;

	void Start() {
		editor = GetComponentInParent<ChannelNumberEditor>();
		element = GetComponent<ReorderableListElement>();
	}

	Color bgColor;

	const string bgstring = "NumbersEditorBackground";

	const string textstring = "NumbersEditorText";

	const string errorstring = "NumbersEditorError";

	const string warningstring = "NumbersEditorWarning";

	const string flaggedstring = "NumbersEditorFlagged";

	const string selectedstring = "NumbersEditorSelected";

	/// <summary>
	/// Comparing against cachedChannel limits the label writes and Theme lookups to the frame the
	/// channel changes. That same reset also wipes any colour set by CheckAll, so the checks have
	/// to run again after a channel change.
	/// </summary>
	void SyncChannel(){
		if(cachedChannel != channel || channel == null){
			if(channel == null){
				nameLabel.text = "";
			}else if(!channel.Playable){
				nameLabel.text = "?????";
			}else{
				nameLabel.text = channel.Name;
			}

			bgColor = Theme.GetColor(ChannelDisplay.bgstring);
			nameLabel.color = Theme.GetColor(ChannelDisplay.textstring);
			numberLabel.color = Theme.GetColor(ChannelDisplay.textstring);
		}

		cachedChannel = channel;
	}

	public void CheckAll(){
		CheckWarnings();
		CheckErrors();
		CheckFlags();
	}

	public void CheckErrors(){
		if(channel == null)
			return;

		if(channel.HasAnyError()){
			bgColor = Theme.GetColor(ChannelDisplay.errorstring);
		}
	}

	public void CheckWarnings(){
		if(channel == null)
			return;

		if(channel.HasAnyWarning()){
			bgColor = Theme.GetColor(ChannelDisplay.warningstring);
		}
	}

	public void CheckFlags(){
		if(channel == null)
			return;

		if(channel.Flagged){
			bgColor = Theme.GetColor(ChannelDisplay.flaggedstring);
		}
	}

	void Update(){
		SyncChannel();

		// Listed channels and empty rows show their zero-based position among siblings, so the
		// fourth child reads "03". Unlisted channels show their stored number instead. Negative
		// numbers skip zero padding, so -1 reads "-1" rather than "-01", while 7 reads "07".
		if(channel == null || !channel.Unlisted){
			numberLabel.text = GetChildNumber().ToString("00");
		}else{
			numberLabel.text = channel.Number < 0 ? channel.Number.ToString("0") : channel.Number.ToString("00");
		}

		element.IsGrabbable = true;

		background.color = this.selected ? bgColor * Theme.GetColor(ChannelDisplay.selectedstring) : bgColor;
	}

	/// <summary>
	/// Scans the parent's children for this transform and returns its zero-based index, or -1 if it
	/// is not found.
	/// </summary>
	public int GetChildNumber(){
		Transform parent = transform.parent;
		for(int i = 0; i < parent.childCount; i++){
			if(parent.GetChild(i) == transform)
				return i;
		}

		return -1;
	}

	public void HandleClick(){

	}
}
