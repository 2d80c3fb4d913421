/*
 * Controls cursor visibility and lock through a static instance: the first MousePointer to wake
 * becomes current, and every static call routes to it. In auto mode the cursor shows when the
 * saved ShowAuto preference is on or any page other than the overlay is open; otherwise the manual
 * flag decides. An idle timer counts up each frame and hides the cursor after hideTime seconds,
 * unless hideTime is zero or less.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MousePointer : MonoBehaviour {

	public bool RunEveryFrame;

	public bool NeverHideCursor;

	public FakeTVInterface fakeTVInterface;

	public bool ShowAuto, ShowManual;
	public bool IsAuto;

	private static MousePointer current;

	void Awake(){
		ShowAuto = PPrefs.GetInt("MousePointerShowAuto", 1) == 0 ? false : true;
		// The saved value defaults to 0, which replaces the field's 10 and turns off idle hiding
		// until a positive time is stored.
		hideTime = PPrefs.GetFloat("MouseHideTime", 0f);

		if(current == null){
			current = this;
		}
	}

	public float hideTime = 10f;

	public float timeSinceInput;

	void Update () {
		if(RunEveryFrame){
			setCursorState();
		}

		// Show and Auto reset the timer but hide does not. Once the timer passes hideTime, hide
		// runs every frame, which also drops auto mode, until a Show or Auto call resets the
		// count.
		if(hideTime > 0){
			timeSinceInput += Time.deltaTime;
			if(timeSinceInput >= hideTime){
				hide();
			}
		}
	}

	public static void Auto(){
		current.auto();
	}

	private void auto(){
		IsAuto = true;
		setCursorState();
		timeSinceInput = 0;
	}

	public static void Show(){
		current.show();
	}

	private void show(){
		ShowManual = true;
		IsAuto = false;
		setCursorState();
		timeSinceInput = 0;
	}

	public static void Hide(){
		current.hide();
	}

	private void hide(){
		ShowManual = false;
		IsAuto = false;
		setCursorState();
	}

	public static void SetAuto(bool showAuto){
		current.setAuto(showAuto);
	}

	public static void ToggleAuto(){
		current.setAuto(!current.ShowAuto);
	}

	private void setAuto(bool showAuto){
		ShowAuto = showAuto;
		PPrefs.SetInt("MousePointerShowAuto", ShowAuto ? 1 : 0);
		PPrefs.Save();

		setCursorState();
	}

	/// <summary>
	/// NeverHideCursor overrides every other setting. A hidden cursor is always locked, and that
	/// lock state is what OnlyWhenMouseHidden tests.
	/// </summary>
	private void setCursorState(){
		if(NeverHideCursor){
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			return;
		}

		bool show = ShowManual;

		if(IsAuto){
			show = ShowAuto || Menus.CurrentPage != MenuPage.OVERLAY;
		}

		Cursor.visible = show;

		if(show){
			Cursor.lockState = CursorLockMode.None;
		}else{
			Cursor.lockState = CursorLockMode.Locked;
		}
	}

	public CursorLockMode LockState{
		get{
			return Cursor.lockState;
		}
	}
}
