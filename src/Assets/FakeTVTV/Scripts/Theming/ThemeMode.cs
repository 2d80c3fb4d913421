/// <summary>
/// An enum of four named values: Image, Button, Toggle and Text.
/// </summary>
public enum ThemeMode
{
    Image,
    Button,
    Toggle,
    Text
}
