/*
 * One tag row with two states: a display state, where a select button shows the name, and an
 * editing state, where the text field shows instead. UpdateGUI runs in Start, in Init, on every
 * Update and after each edit click. From the current text it chooses what the single edit button
 * does: Edit, Cancel, Merge, Delete or Save. OnEditButton runs the stored action for that mode and
 * leaves editing. The row is highlighted while its committed name equals Tags.CurrentTag.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class TagsEditorField : MonoBehaviour
{
    public TMP_InputField MainTextField;
    public Button SelectButton;
    public TextMeshProUGUI SelectButtonLabel;
    public SetColor SelectButtonColor;
    public Button EditButton;
    public TextMeshProUGUI EditButtonLabel;
    public SetColor EditButtonColor;
    public Button BigButton;
    public TextMeshProUGUI BigButtonLabel;

    /// <summary>
    /// The committed tag name, which the editor's actions use as the old name; MainTextField holds
    /// any unsaved edits.
    /// </summary>
    public string originalText;
    public bool isEditing;
    private Action EditAction, CancelAction, SaveAction, MergeAction, DeleteAction, SelectAction;

    private enum EditButtonMode { Edit, Cancel, Save, Merge, Delete };
    private EditButtonMode mode;

    // Start is called before the first frame update
    void Start()
    {
        UpdateGUI();
    }

    private void OnEditButton()
    {
        // mode comes from the latest UpdateGUI, which Update refreshes every frame, so it matches
        // the text being typed.
        switch (mode)
        {
            case EditButtonMode.Edit:
                isEditing = true;
                break;
            case EditButtonMode.Cancel:
                isEditing = false;
                break;
            case EditButtonMode.Save:
                SaveAction();
                isEditing = false;
                break;
            case EditButtonMode.Merge:
                MergeAction();
                isEditing = false;
                break;
            case EditButtonMode.Delete:
                DeleteAction();
                isEditing = false;
                break;
        }
        UpdateGUI();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateGUI();
    }

    void UpdateGUI()
    {
        if (isEditing)
        {
            SelectButton.gameObject.SetActive(false);
            MainTextField.gameObject.SetActive(true);

            // Unchanged text is checked before Merge because the original name is itself in
            // Tags.AllTags. Example with original "TAG": text "TAG" gives Cancel, an existing tag
            // "News" gives Merge, blank text that is not a tag gives Delete, and a new name
            // "Music" gives Save.
            if (originalText == MainTextField.text)
            {
                EditButtonLabel.text = "Cancel";
                mode = EditButtonMode.Cancel;
            }
            else if (Tags.AllTags.Contains(MainTextField.text))
            {
                EditButtonLabel.text = "Merge";
                mode = EditButtonMode.Merge;
            }
            else if (string.IsNullOrWhiteSpace(MainTextField.text))
            {
                EditButtonLabel.text = "Delete";
                mode = EditButtonMode.Delete;
            }
            else
            {
                EditButtonLabel.text = "Save";
                mode = EditButtonMode.Save;
            }
        }
        else
        {
            SelectButton.gameObject.SetActive(true);
            MainTextField.gameObject.SetActive(false);

            EditButtonLabel.text = "Edit";
            mode = EditButtonMode.Edit;
        }

        // Mirrors the text field, which after Init holds the tag name.
        SelectButtonLabel.text = MainTextField.text;

        // Compares the committed name, so a row stays highlighted while its name is being edited.
        if (originalText == Tags.CurrentTag)
        {
            EditButtonColor.ColorName = SelectButtonColor.ColorName = "PreferencesEditorButtonSelected";
        }
        else
        {
            EditButtonColor.ColorName = SelectButtonColor.ColorName = "PreferencesEditorButton";
        }

        EditButtonColor.Apply();
        SelectButtonColor.Apply();
    }

    public void Init(string text, Action selectAction, Action saveAction, Action mergeAction, Action deleteAction)
    {
        // Init resets the row to the display state for this tag. The select action is called
        // directly by its listener rather than being stored in a field.
        originalText = text;
        MainTextField.text = text;

        isEditing = false;
        SaveAction = saveAction;
        MergeAction = mergeAction;
        DeleteAction = deleteAction;

        //Select Button
        SelectButton.onClick.RemoveAllListeners();
        SelectButton.onClick.AddListener(() =>
        {
            selectAction();
        });

        //Edit/Cancel/etc. Button
        EditButton.onClick.RemoveAllListeners();
        EditButton.onClick.AddListener(() =>
        {
            OnEditButton();
        });

        // Hides and clears BigButton in case this row was set up earlier as the add button.
        BigButton.gameObject.SetActive(false);
        BigButton.onClick.RemoveAllListeners();

        UpdateGUI();
    }

    //Initialize this tag item to be a button instead.
    public void InitBigButton(string text, Action BigButtonAction)
    {
        BigButtonLabel.text = text;

        EditButton.onClick.RemoveAllListeners();
        SelectButton.onClick.RemoveAllListeners();
        BigButton.gameObject.SetActive(true);
        BigButton.onClick.RemoveAllListeners();
        BigButton.onClick.AddListener(() =>
        {
            BigButtonAction();
        });
    }

    public void SetPosition(int siblingIndex)
    {
        transform.SetSiblingIndex(siblingIndex);
    }

}
