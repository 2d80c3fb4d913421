/*
 * Each frame, enables the target behaviour only while the cursor is locked, which MousePointer
 * does whenever it hides the cursor.
 */
using UnityEngine;

public class OnlyWhenMouseHidden : MonoBehaviour {

	public MonoBehaviour target;

	void Update () {
		target.enabled = Cursor.lockState == CursorLockMode.Locked;
	}
}
