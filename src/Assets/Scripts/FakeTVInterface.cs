/*
 * Polls global hotkeys each frame. The mouse key toggles pointer auto-hiding on the overlay page
 * and simply shows it elsewhere, holding quit past a preferred time exits, and the theme key
 * reloads the current theme.
 */
using UnityEngine;

public class FakeTVInterface : MonoBehaviour
{
    float escapeTimer;

    // Update is called once per frame
    void Update()
    {
        ProcessInput();
    }

    private void ProcessInput()
    {
        if (RW.Input.GetButtonDown("hideMouse"))
        {
            if (Menus.CurrentPage == MenuPage.OVERLAY)
            {
                MousePointer.ToggleAuto();
                MousePointer.Auto();
            }
            else
                MousePointer.Show();
        }

        if (RW.Input.GetButton("quit"))
        {
            escapeTimer += Time.deltaTime;
            if (escapeTimer > PPrefs.GetFloat("HoldToQuitTime", 1))
            {
                Application.Quit();
            }
        }
        else
        {
            // Releasing quit resets the hold time, so separate short presses never add up to a
            // quit.
            escapeTimer = 0;
        }

        if (RW.Input.GetButtonDown("theme"))
        {
            Theme.Current.LoadTheme();
        }
    }
}
