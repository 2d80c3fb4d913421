/*
 * At start, fills the reorderable list with four themed buttons, each switching Menus to one page:
 * controls, preferences, channel numbers or playlist editing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;

public class MainMenu : MonoBehaviour
{
    public Button ControlsButton;
    public Button PreferencesButton;
    public Button ChannelsButton;
    public Button EditButton;
    public Button CheatsButton;

    public Button buttonPrefab;
    public ReorderableList buttonList;

    FakeTVInterface ui;

    // Start is called before the first frame update
    void Start()
    {
        ui = FindObjectOfType<FakeTVInterface>();
        ControlsButton = AddButton("Controls", "MainMenuStripe1", () => { Menus.SwitchPage(MenuPage.CONTROLS); });
        PreferencesButton = AddButton("Preferences", "MainMenuStripe2", () => { Menus.SwitchPage(MenuPage.PREFERENCES); });
        ChannelsButton = AddButton("Channels", "MainMenuStripe3", () => { Menus.SwitchPage(MenuPage.NUMBERS); });
        EditButton = AddButton("Edit", "MainMenuStripe4", () => { Menus.SwitchPage(MenuPage.PLAYLIST); });
    }

    Button AddButton(string name, string colorName, System.Action action)
    {
        var button = Instantiate(buttonPrefab, buttonList.Content); // add button to menu
        // The color name is handed to the prefab's SetColor component, and the text color is taken
        // from the theme.
        button.GetComponent<SetColor>().ColorName = colorName; // assign color from theme
        // The Button component is disabled when no action is given.
        button.enabled = action != null;
        var text = button.GetComponentInChildren<TextMeshProUGUI>(); // get text object
        text.text = name; // set text
        text.color = Theme.GetColor("MainMenuText");
        button.onClick.AddListener(() => {
            action.Invoke();
        });
        return button;
    }   
}
