/*
 * Edits the scramble codes: a master field for level -1, plus one numbered field for each level
 * from 1 to ScrambleCodes.Count. Awake creates the fields, and Pull matches them to the code
 * count; Pull also runs on OnEnable. Push runs on OnDisable, writes every field back and saves
 * once. Update shows the list only while ScrambleCodes.TestMasterCode returns true.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ScrambleCodeEditor : MonoBehaviour
{
    public ReorderableList buttonList;
    public Button buttonPrefab;
    public ScrambleCodeEditorField fieldPrefab;

    public Button spawnedButton, spawnedButton2;

    private ScrambleCodeEditorField masterField;
    private List<ScrambleCodeEditorField> numberedFields = new List<ScrambleCodeEditorField>();

    const string prefscolor = "PreferencesEditorBackground", prefstext = "PreferencesEditorText";

    void Awake()
    {
        // Awake runs before OnEnable, so Pull runs twice on first activation; the second run only
        // re-Inits the same fields.
        masterField = AddInputField(ScrambleCodes.GetCodeLevelName(-1, false), ScrambleCodes.GetCodeLevelCode(-1));

        Pull();
        spawnedButton = AddButton("Add New Code", () =>
        {

        });
        spawnedButton2 = AddButton("Remove Code", () =>
        {

        });
    }

    private void OnDisable()
    {
        Push();
    }

    private void OnEnable()
    {
        Pull();
    }

    //Adds or removes text fields to match the number of codes
    private void AddOrRemoveFields()
    {
        // Extra fields are removed from the front. Which instances go does not matter, because
        // Pull then re-Inits every remaining field by its level.
        while (numberedFields.Count > ScrambleCodes.Count)
        {
            Destroy(numberedFields[0].gameObject);
            numberedFields.RemoveAt(0);
        }

        // Numbering continues after the existing fields: with 2 fields and 4 codes, fields for
        // levels 3 and 4 are created.
        int i = numberedFields.Count + 1;
        while (numberedFields.Count < ScrambleCodes.Count)
        {
            //Start at 1 since level 0 is the menu.
            numberedFields.Add(AddInputField(ScrambleCodes.GetCodeLevelName(i, false), ScrambleCodes.GetCodeLevelCode(i)));
            i++;
        }
    }

    //Set the text fields to the current codes
    private void Pull()
    {
        AddOrRemoveFields();

        masterField.Init(ScrambleCodes.GetCodeLevelName(-1, true), ScrambleCodes.GetCodeLevelCode(-1));

        //Start at 1 since level 0 is the menu.
        for (int i = 1; i < ScrambleCodes.Count + 1; i++)
        {
            // Level i sits at index i-1, so level 1 is numberedFields[0].
            numberedFields[i-1].Init(ScrambleCodes.GetCodeLevelName(i, true), ScrambleCodes.GetCodeLevelCode(i));
        }
    }

    //Set the codes to the text fields
    private void Push()
    {
        ScrambleCodes.SetCode(-1, masterField.InputField.text);
        for (int i = 0; i < ScrambleCodes.Count; i++)
        {
            //Start at 1 since level 0 is the menu.
            ScrambleCodes.SetCode(i + 1, numberedFields[i].InputField.text);
        }
        // Saved once, after every code has been set.
        ScrambleCodes.Save();
    }

    // Update is called once per frame
    void Update()
    {
        buttonList.gameObject.SetActive(ScrambleCodes.TestMasterCode());
    }

    private Button AddButton(string name, Action action)
    {
        Button b = Instantiate(buttonPrefab, buttonList.Content);

        b.image.color = Theme.GetColor(prefscolor);
        // With a null action the Button component is disabled, so clicks never reach the listener.
        b.enabled = (action != null);
        TextMeshProUGUI text = b.GetComponentInChildren<TextMeshProUGUI>();
        text.text = name;
        text.color = Theme.GetColor(prefstext);
        text.alignment = TextAlignmentOptions.Left;
        b.onClick.AddListener(() =>
        {
            action();
        });

        return b;
    }

    private ScrambleCodeEditorField AddInputField(string name, string startingValue)
    {
        ScrambleCodeEditorField t = Instantiate(fieldPrefab, buttonList.Content);
        t.Init(name, startingValue);
        return t;
    }
}
