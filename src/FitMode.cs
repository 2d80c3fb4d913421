/// <summary>
/// Three ways to fit a picture. FitModes gives each mode a number (LETTERBOX 2, CROP 3, STRETCH 4)
/// and a display name, and cycles LETTERBOX, CROP, STRETCH, then back to LETTERBOX. Any other value
/// gets the letterbox results.
/// </summary>
public enum FitMode
{
    LETTERBOX,
    CROP,
    STRETCH
}

public static class FitModes
{
    // The screen shader's "Fit" value.
    public static int Value(FitMode mode)
    {
        switch (mode)
        {
            case FitMode.CROP: return 3;
            case FitMode.STRETCH: return 4;
            default: return 2;
        }
    }

    public static FitMode Next(FitMode mode)
    {
        switch (mode)
        {
            case FitMode.LETTERBOX: return FitMode.CROP;
            case FitMode.CROP: return FitMode.STRETCH;
            default: return FitMode.LETTERBOX;
        }
    }

    public static string Name(FitMode mode)
    {
        switch (mode)
        {
            case FitMode.CROP: return "Crop";
            case FitMode.STRETCH: return "Stretch";
            default: return "Letterbox";
        }
    }
}
