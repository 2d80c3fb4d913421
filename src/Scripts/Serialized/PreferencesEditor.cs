/*
 * Builds the tab bar of the preferences screen: each button hides every editor panel, sets the
 * title and then shows one panel. All panels start hidden under the title "Preferences". The Codes
 * button also starts hidden, and Update shows it each frame only while
 * ScrambleCodes.TestMasterCode() passes.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class PreferencesEditor : MonoBehaviour
{
    public Button buttonPrefab;
    public UnityEngine.UI.Extensions.ReorderableList buttonList;

    public TextMeshProUGUI title;

    public GameObject TagsEditor;
    public GameObject PathEditor;
    public GameObject ChannelsEditor;
    public GameObject GraphicsEditor;
    public GameObject ScrambleCodesEditor;
    public GameObject DebugEditor;

    private Button scrambleButton;

    void Start()
    {

        AddButton("Tags", () => {
            ShowTab("Tags", TagsEditor);
        });

        AddButton("Roots", () => {
            ShowTab("Root Folders", PathEditor);
        });

        AddButton("Channels", () => {
            ShowTab("Channel Folders", ChannelsEditor);
        });

        AddButton("Graphics", () => {
            ShowTab("Graphics Settings", GraphicsEditor);
        });

        AddButton("Debug", () => {
            ShowTab("Debug Settings", DebugEditor);
        });

        scrambleButton = AddButton("Codes", () => {
            ShowTab("Scramble Codes", ScrambleCodesEditor);
        });

        scrambleButton.gameObject.SetActive(false);

        HideAll();
    }

	private void Update()
	{
        scrambleButton.gameObject.SetActive(ScrambleCodes.TestMasterCode());
	}

	/// <summary>
	/// HideAll runs first so that only one panel is active at a time. It also resets the title,
	/// which is then overwritten with the tab's name.
	/// </summary>
	private void ShowTab(string name, GameObject tab)
    {
        HideAll();
        title.text = name;
        tab.SetActive(true);
    }

    private void HideAll()
    {
        TagsEditor.SetActive(false);
        PathEditor.SetActive(false);
        ChannelsEditor.SetActive(false);
        ScrambleCodesEditor.SetActive(false);
        GraphicsEditor.SetActive(false);
        DebugEditor.SetActive(false);
        title.text = "Preferences";

    }

    /// <summary>
    /// A null action leaves the button disabled. Buttons are placed in buttonList in the order they
    /// are added.
    /// </summary>
    private Button AddButton(string name, Action action)
    {
        Button button = GameObject.Instantiate(buttonPrefab, buttonList.Content);
        button.enabled = action != null;
        button.GetComponentInChildren<TextMeshProUGUI>().text = name;
        button.onClick.AddListener(delegate { action(); });
        return button;
    }
}
