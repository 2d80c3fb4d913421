/*
 * Shows, hides or toggles the confirmation box by setting its own active state. Toggle reads
 * activeInHierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDeleteBox : MonoBehaviour {

	public Button deleteButton;

	public void Hide(){
		gameObject.SetActive(false);
	}

	public void Show(){
		gameObject.SetActive(true);
	}

	public void Toggle(){
		gameObject.SetActive(!gameObject.activeInHierarchy);
	}
}
