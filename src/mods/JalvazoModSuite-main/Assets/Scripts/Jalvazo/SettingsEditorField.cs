/*
 * A reusable settings row that its Init methods switch between a plain button, a cycling option
 * button, a label or spacer, a path editor row and a labelled text input. The button, cycle and
 * label initializers return this so that calls can be chained. In cycle mode the row keeps its
 * option index in ValueInt.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections.Generic;

public class SettingsEditorField : MonoBehaviour
{
    public Button XButton, EditButton, BigButton;
    public TextMeshProUGUI BigLabel, BigButtonLabel, TextInputLabel;
    public GameObject TextInputGroup;
    public TMP_InputField TextInput;
    public int ValueInt;

    public SettingsEditorField InitButton(string text, Action ButtonAction)
    {
        BigButtonLabel.text = text;
        BigButton.gameObject.SetActive(true);
        TextInputGroup.SetActive(false);
        BigButton.onClick.RemoveAllListeners();
        BigButton.onClick.AddListener(() =>
        {
            ButtonAction();
        });
        return this;
    }

    public SettingsEditorField InitCycleButton(List<string> options, int current, Action<int, string> ButtonAction)
    {
        // Example: options A, B, C with current 2 show C. A click raises ValueInt to 3, which
        // wraps to 0, shows A and calls ButtonAction(0, "A").
        ValueInt = current;
        BigButton.gameObject.SetActive(true);
        TextInputGroup.SetActive(false);
        // This also resets a starting index at or past the end of options to 0.
        UpdateCycleButton(options);

        Action UpdateAction = () =>
        {
            ValueInt += 1;
            UpdateCycleButton(options);
            // Runs after the wrap, so the callback receives the wrapped index.
            ButtonAction(ValueInt, options[ValueInt]);
        };

        BigButton.onClick.RemoveAllListeners();
        BigButton.onClick.AddListener(() =>
        {
            UpdateAction();
        });

        return this;
    }

    private void UpdateCycleButton(List<string> options)
    {
        if (ValueInt >= options.Count)
        {
            ValueInt = 0;
        }
        BigButtonLabel.text = options[ValueInt];
    }

    public SettingsEditorField InitLabel(string text)
    {
        BigLabel.text = text;
        BigLabel.gameObject.SetActive(true);
        return this;
    }

    public SettingsEditorField InitSpacer()
    {
        return InitLabel("");
    }

    public void InitPathEditor(string text, Action EditAction, Action XAction)
    {
        BigButtonLabel.text = text;

        //Edit Button
        EditButton.onClick.RemoveAllListeners();
        // The Edit and X listeners are cleared first, so re-initializing a row does not stack
        // handlers.
        EditButton.onClick.AddListener(() =>
        {
            EditAction();
        });

        //X Button
        XButton.onClick.RemoveAllListeners();
        XButton.onClick.AddListener(() =>
        {
            XAction();
        });
        BigButton.gameObject.SetActive(false);
        BigButton.onClick.RemoveAllListeners();
    }

    public void InitTextInput(string label, string startingText)
    {
        // Hides the big button and shows the input group, the reverse of the button modes.
        BigButton.gameObject.SetActive(false);
        TextInputGroup.SetActive(true);
        TextInputLabel.text = label;
        TextInput.text = startingText;
    }

    public void SetPosition(int siblingIndex)
    {
        transform.SetSiblingIndex(siblingIndex);
    }

}
