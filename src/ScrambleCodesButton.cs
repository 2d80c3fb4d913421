/*
 * Cycles a scramble code number on each button click and shows the level name for that number. The
 * background switches to the error colour whenever ScrambleCodes rejects that level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScrambleCodesButton : MonoBehaviour {

	public Image background;

	public Button button;

	public TextMeshProUGUI label;

	int codeNumber = 0;

	const string channelsbg = "ChannelEditorBackground";
	const string errorbg = "ChannelEditorError";

	void Start(){
		button.onClick.AddListener(() => {
			NextCode();
		});
		SyncCode();
	}

	void Update () {

	}

	/// <summary>
	/// Counts up to ScrambleCodes.Count inclusive, then wraps to -1. With a Count of 3, the
	/// sequence is 0, 1, 2, 3, -1, 0.
	/// </summary>
	void NextCode(){
		codeNumber++;
		if(codeNumber > ScrambleCodes.Count){
			codeNumber = -1;
		}
		SyncCode();
	}

	void SyncCode(){
		label.text = ScrambleCodes.GetCodeLevelName(codeNumber, false);
		background.color = ScrambleCodes.TestCodeLevel(codeNumber) ? Theme.GetColor(channelsbg) : Theme.GetColor(errorbg);
	}

	public void SetCode(int code){
		codeNumber = code;
		SyncCode();
	}

	public int GetCode(){
		return codeNumber;
	}
}
