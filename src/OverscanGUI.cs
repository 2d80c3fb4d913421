/*
 * Insets this RectTransform on every side by saved fractions of the screen size. It recomputes
 * every frame so resolution changes apply: a horizontal value of 0.05 on a 1920-wide screen insets
 * 96 pixels at the left and at the right.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverscanGUI : MonoBehaviour {

	public string key = "overscan";

	public Vector2 overscanPercent;
	RectTransform rectTransform;

	void Start () {
		rectTransform = GetComponent<RectTransform>();
		overscanPercent = new Vector2(PPrefs.GetFloat(key + "Horizontal", 0), PPrefs.GetFloat(key + "Vertical", 0));
	}

	void Update () {
		rectTransform.offsetMin = overscanPercent * new Vector2(Screen.width, Screen.height);
		rectTransform.offsetMax = -1 * overscanPercent * new Vector2(Screen.width, Screen.height);
	}
}
