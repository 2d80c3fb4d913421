/*
 * Provides one settings row with three layouts: a path editor with edit and X buttons and the big
 * button hidden, a big button, or a labeled text input. Each Init method clears the listeners it
 * sets before adding new ones, so reusing a row does not stack callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

public class GraphicsSettingsEditorField : MonoBehaviour
{
    public Button XButton;
    public Button EditButton;
    public Button BigButton;
    public TextMeshProUGUI BigButtonLabel;
    public GameObject TextInputGroup;
    public TMP_InputField TextInput;
    public TextMeshProUGUI TextInputLabel;
    void Start()
    {

    }
    void Update()
    {

    }
    /// <summary>
    /// The label goes on BigButtonLabel even though the big button itself is hidden. The text input
    /// group is left in whatever state it was in.
    /// </summary>
    public void InitPathEditor(string text, Action EditAction, Action XAction)
    {
        BigButtonLabel.text = text;
        EditButton.onClick.RemoveAllListeners();
        // The plain Action is wrapped in a UnityAction because onClick accepts only that delegate
        // type.
        EditButton.onClick.AddListener(new UnityAction(() => EditAction()));
        XButton.onClick.RemoveAllListeners();
        XButton.onClick.AddListener(new UnityAction(() => XAction()));

        BigButton.gameObject.SetActive(false);
        BigButton.onClick.RemoveAllListeners();
    }
    public void InitBigButton(string text, Action BigButtonAction)
    {
        BigButtonLabel.text = text;
        BigButton.gameObject.SetActive(true);
        TextInputGroup.SetActive(false);

        BigButton.onClick.RemoveAllListeners();
        BigButton.onClick.AddListener(new UnityAction(() => BigButtonAction()));
    }
    /// <summary>
    /// The big button's listeners are left in place; it is only hidden.
    /// </summary>
    public void InitTextInput(string label, string startingText)
    {
        BigButton.gameObject.SetActive(false);
        TextInputGroup.SetActive(true);
        TextInputLabel.text = label;
        TextInput.text = startingText;
    }
    
    /// <summary>
    /// The sibling index sets the row's order within its parent layout.
    /// </summary>
    public void SetPosition(int siblingIndex)
    {
        transform.SetSiblingIndex(siblingIndex);
    }
}
