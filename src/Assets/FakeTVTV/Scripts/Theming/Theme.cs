/*
 * Keeps one static table of named colors, shared by every Theme, read from Theme.cf in the
 * settings folder. The Colors property loads it lazily on first lookup and again whenever
 * Paths.Settings resolves to a different full path; LoadTheme forces a reload and then raises
 * OnThemeSwitch so listeners can repaint. GetColor falls back to magenta with a warning for any
 * unknown name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/*
The Theme holds the colors by name, read from Theme.cf in the settings folder
(a JSON object of name -> "#RRGGBB" or "#RRGGBBAA").
*/

public class Theme : MonoBehaviour
{
    public static Theme Current;
    public static event System.Action OnThemeSwitch;

    static Dictionary<string, Color> colors;
    static string loadedFrom;

    void Awake()
    {
        // Current names the last Theme to wake; the color table is static and does not depend on
        // it.
        Current = this;
    }

    public void LoadTheme()
    {
        Load();
        if (OnThemeSwitch != null)
            OnThemeSwitch();
    }

    public static Color GetColor(string name)
    {
        Color color;
        if (Colors.TryGetValue(name, out color))
            return color;

        Debug.LogWarning("Theme has no color named " + name);
        return Color.magenta;
    }

    public static bool HasColor(string name)
    {
        return Colors.ContainsKey(name);
    }

    static Dictionary<string, Color> Colors
    {
        get
        {
            if (colors == null || loadedFrom != Path.GetFullPath(Paths.Settings))
                Load();
            return colors;
        }
    }

    static void Load()
    {
        // Recorded before the file check, so a missing file is not retried on every lookup until
        // the folder changes.
        loadedFrom = Path.GetFullPath(Paths.Settings);
        colors = new Dictionary<string, Color>();

        string path = loadedFrom + "Theme.cf";
        if (!File.Exists(path))
        {
            Debug.LogWarning("No theme file: " + path);
            // The table stays empty, so every GetColor warns and returns magenta.
            return;
        }

        // Malformed JSON throws here, leaving the table empty.
        var hexes = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
        foreach (var pair in hexes)
        {
            Color color;
            if (TryParseHex(pair.Value, out color))
                colors[pair.Key] = color;
            else
                Debug.LogWarning("Theme color " + pair.Key + " is not #RRGGBB or #RRGGBBAA: " + pair.Value);
        }
    }

    static bool TryParseHex(string hex, out Color color)
    {
        color = Color.magenta;
        uint value;
        if (hex == null || !hex.StartsWith("#") || (hex.Length != 7 && hex.Length != 9)
            || !uint.TryParse(hex.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            return false;

        // Six digits get an opaque alpha appended: "#FF8000" parses to 0xFF8000, becomes
        // 0xFF8000FF, and gives red 1, green 128/255, blue 0, alpha 1.
        if (hex.Length == 7)
            value = (value << 8) | 0xFF;

        color = new Color((value >> 24 & 0xFF) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
        return true;
    }
}
