/*
 * Shows one row per known tag and sends each row's select, save, merge and delete actions to the
 * Tags component. Pull rescans the channel tags, reuses or creates rows, and adds a single
 * trailing add-tag button; it runs on Start and OnEnable. Push, called on OnDisable, is empty,
 * because each row action applies its change to Tags as soon as it is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI.Extensions;
using WindowsInput;

public class TagsEditor : MonoBehaviour
{
    public Tags tags;
    public ReorderableList buttonList;
    public TagsEditorField pathPrefab;
    public List<TagsEditorField> tagFields;

    private TagsEditorField newTagButton;
    // Start is called before the first frame update
    void Start()
    {
        Pull();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDisable()
    {
        Push();
    }

    private void OnEnable()
    {
        Pull();
    }

    public void Pull()
    {
        // Rescanning first picks up any tags added to channels since the last Pull.
        tags.ScanForTags();
        List<string> availableTags = Tags.AllTags;
        for (int i = 0; i < availableTags.Count; i++)
        {
            TagsEditorField field;
            if (i >= tagFields.Count)
            {
                field = AddTag();
                tagFields.Add(field);
            }
            else
            {
                field = tagFields[i];
            }
            
            // field is declared inside the loop body, so each row's four closures act on that row.
            field.Init(availableTags[i], () =>
            {
                SelectField(field);
            }, () =>
            {
                SaveField(field);
            },() =>
            {
                MergeField(field);
            },() =>
            {
                DeleteField(field);
            });
        }

        if (newTagButton == null)
        {
            newTagButton = AddTag();
            newTagButton.InitBigButton("Add New Tag", () =>
            {
                AddField(tagFields);
            });
        }
    }

    public void Push()
    {
       
    }

    private TagsEditorField AddTag()
    {
        return Instantiate(pathPrefab, buttonList.Content);
    }

    void SelectField(TagsEditorField tagField)
    {
        // Selects by originalText, the committed name, so unsaved edits in the text field are
        // ignored.
        tags.SelectTag(tagField.originalText, true) ;
    }

    void SaveField(TagsEditorField tagField)
    {
        tags.RenameTag(tagField.originalText, tagField.MainTextField.text);
        // originalText is updated so that later select, rename or delete calls use the new name.
        tagField.originalText = tagField.MainTextField.text;
        tags.SelectTag(tagField.MainTextField.text, true);
    }

    //Rename tag and then remove row from wizard
    void MergeField(TagsEditorField tagField)
    {
        tags.RenameTag(tagField.originalText, tagField.MainTextField.text);
        // The row is dropped because the field offers Merge only when the typed name already
        // exists in Tags.AllTags.
        tagFields.Remove(tagField);
        tags.SelectTag(tagField.MainTextField.text, true);
        Destroy(tagField.gameObject);
    }

    void DeleteField(TagsEditorField tagField)
    {
        tags.DeleteTag(tagField.originalText);
        
        tagFields.Remove(tagField);
        Destroy(tagField.gameObject);
    }

    void AddField(List<TagsEditorField> group)
    {
        TagsEditorField p = AddTag();
        group.Add(p);

        // Example: with two rows, the new row makes Count 3, so "TAG 3" is tried first, then "TAG
        // 4" if that exists, and so on.
        int number = group.Count;
        while (Tags.AllTags.Contains("TAG " + number))
            number++;
        string newTag = "TAG " + number;
        // This only adds the name to the tag list; no channel carries the new tag yet.
        tags.AddTag(newTag);
        p.Init(newTag, () =>
        {
            SelectField(p);
        },
        () =>
        {
            SaveField(p);        
        }, () => 
        {
            MergeField(p);
        }, () =>
        {
            DeleteField(p);
        });

        // Keeps the add button after all the tag rows.
        newTagButton.SetPosition(tagFields.Count);
    }

}
