/*
 * Colors the UI component chosen by `mode` with Theme colors looked up by ColorName. It applies
 * the colors in Start and again on every Theme.OnThemeSwitch, and it unsubscribes in OnDestroy.
 * Buttons and toggles receive a ColorBlock whose state colors come either from explicit theme
 * entries named ColorName plus the state name, or from the base color multiplied by a "ButtonTint"
 * entry for that state. Text, and a button's child text, falls back to "DefaultText" when no
 * specific entry exists.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/*
The SetColor component can be put onto game objects that have the following components:
Image, Button, Toggle, and TMPro TextMeshProUGUI
SetColor will pull from the Theme database to color the components with color.
*/

public class SetColor : MonoBehaviour
{
    public string ColorName;
    public ThemeMode mode;
    /// <summary>
    /// Filled by TestName, so a color lookup can be inspected without applying it.
    /// </summary>
    public Color TestResult;
    /// <summary>
    /// The delegate is kept in a field so that OnDestroy removes the same instance that Start
    /// added.
    /// </summary>
    System.Action ApplyAction;
    void Start()
    {
        ApplyAction = () => { Apply(); };
        Theme.OnThemeSwitch += ApplyAction;
        Apply();
    }
    private void OnDestroy()
    {
        Theme.OnThemeSwitch -= ApplyAction;
    }
    void Update()
    {

    }

    public void Apply()
    {
        switch (mode)
        {
            case ThemeMode.Image:
                ColorImage();
                break;
            case ThemeMode.Button:
                ColorButton();
                break;
            case ThemeMode.Toggle:
                ColorToggle();
                break;
            case ThemeMode.Text:
                ColorText();
                break;
            default:
                break;
        }
    }
    public void TestName()
    {
        TestResult = Theme.GetColor(ColorName);
    }
    void ColorImage()
    {
        Image image = GetComponent<Image>();
        // An empty ColorName paints the Image cyan, which makes unset components stand out.
        if (image != null && string.IsNullOrEmpty(ColorName))
        {
            image.color = Color.cyan;//DEBUG COLOR
            return;
        }
        if (image != null)
        {
            image.color = Theme.GetColor(ColorName);
        }
        else
        {
            Debug.Log("SetColor is in Image mode but there is no Image on " + name);
        }
    }
    /// <summary>
    /// This mode needs both a Button and an Image. A disabled Button falls back to plain Image
    /// coloring.
    /// </summary>
    void ColorButton()
    {
        Image image = GetComponent<Image>();
        Button button = GetComponent<Button>();
        if (button.enabled)
        {
            // The Image is set to white so the ColorBlock tint, which multiplies the graphic's
            // color, shows its theme colors unaltered.
            image.color = Color.white;
            ColorBlock colorBlock = GetColorBlock();
            button.colors = colorBlock;
            TextMeshProUGUI buttonText = button.GetComponentInChildren<TextMeshProUGUI>();
            if (buttonText != null)
            {
                buttonText.color = GetButtonTextColor();
            }
        }
        else
        {
            ColorImage();
        }
    }
    void ColorToggle()
    {
        Toggle toggle = GetComponent<Toggle>();
        ColorBlock colorBlock = GetColorBlock();
        toggle.colors = colorBlock;
    }
    void ColorText()
    {
        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
        if (Theme.HasColor(ColorName))
        {
            text.color = Theme.GetColor(ColorName);
        }
        else
        {
            text.color = Theme.GetColor("DefaultText");
        }
    }

    /// <summary>
    /// A fadeDuration of 0 makes state changes instant, and a colorMultiplier of 1 leaves the block
    /// colors unscaled.
    /// </summary>
    ColorBlock GetColorBlock()
    {
        return new ColorBlock
        {
            normalColor = Theme.GetColor(ColorName),
            highlightedColor = GetButtonColor("Highlighted"),
            pressedColor = GetButtonColor("Pressed"),
            selectedColor = GetButtonColor("Selected"),
            disabledColor = GetButtonColor("Disabled"),
            fadeDuration = 0,
            colorMultiplier = 1
        };
    }
    Color GetButtonTextColor()
    {
        string name = ColorName + "Text";
        if (Theme.HasColor(name))
        {
            return Theme.GetColor(name);
        }
        else
        {
            return Theme.GetColor("DefaultText");
        }
    }
    /// <summary>
    /// With ColorName "Panel" and substring "Pressed", the method looks up "PanelPressed". If that
    /// entry is missing, it returns Panel × ButtonTintPressed, multiplied channel by channel.
    /// </summary>
    Color GetButtonColor(string substring)
    {
        string name = ColorName + substring;
        if (Theme.HasColor(name))
        {
            return Theme.GetColor(name);
        }
        else
        {
            return Theme.GetColor(ColorName) * Theme.GetColor("ButtonTint" + substring);
        }
    }
    /// <summary>
    /// Changes the theme key and recolors at once, without waiting for a theme switch.
    /// </summary>
    public void Set(string name)
    {
        ColorName = name;
        Apply();
    }
}
