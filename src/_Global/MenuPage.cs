/// <summary>
/// The menu pages, with NONE for when no page is shown.
/// </summary>
public enum MenuPage
{
    NONE,
    OVERLAY,
    CONTROLS,
    PLAYLIST,
    NUMBERS,
    PREFERENCES,
    CHEATS,
    MAIN,
    GUIDE
}
