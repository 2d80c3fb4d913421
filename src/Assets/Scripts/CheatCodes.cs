/*
 * Strips leading X characters from a typed code and looks the rest up in a fixed table. A match
 * flips the named boolean in PPrefs, saves it at once and logs the new value; anything else is
 * logged as unknown.
 */
using System.Collections.Generic;
using UnityEngine;

// Arrow codes typed on the InputLine (after X) flip a PPrefs switch.
public static class CheatCodes
{
    static readonly Dictionary<string, string> table = new Dictionary<string, string>
    {
        { "^^vv<><>", "AdvancedMenus" }
    };

    public static void HandleCheatCode(string code)
    {
        // TrimStart removes every leading X, so any number of them may come before the arrows.
        string arrows = code.TrimStart('X');
        string switchName;
        if (table.TryGetValue(arrows, out switchName))
        {
            bool value = !PPrefs.GetBool(switchName, false);
            PPrefs.SetBool(switchName, value);
            PPrefs.Save();
            Debug.Log("Cheat " + arrows + ": " + switchName + " = " + value);
        }
        else
        {
            Debug.Log("Unknown cheat code: " + code);
        }
    }
}
