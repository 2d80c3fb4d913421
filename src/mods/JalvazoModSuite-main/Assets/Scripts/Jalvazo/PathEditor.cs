/*
 * Keeps a list of folder rows in step with Paths.CustomRoots. Pull runs on Start and OnEnable; it
 * reuses or creates one row per root and adds a single trailing add-folder button. Push runs on
 * OnDisable and writes every row's text back, in row order, through Paths.ReplaceVideoRoots. Row
 * buttons either re-pick a folder or delete the row.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI.Extensions;

public class PathEditor : MonoBehaviour
{
    public ReorderableList buttonList;
    public PathEditorField pathPrefab;
    public List<PathEditorField> rootFields;

    private PathEditorField newRootButton;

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
        List<string> roots = Paths.CustomRoots;
        for (int i = 0; i < roots.Count; i++)
        {
            PathEditorField field;
            if (i >= rootFields.Count)
            {
                field = AddPath();
                rootFields.Add(field);
            }
            else
            {
                field = rootFields[i];
            }

            // field is declared inside the loop body, so each closure acts on its own row.
            field.Init(roots[i], () =>
            {
                EditField(field);
            }, () =>
            {
                XField(field);
            });
        }

        //Add the "Add new root folder" button.
        if (newRootButton == null)
        {
            // The button is created only once, so repeated Pull calls from OnEnable do not add
            // more buttons.
            newRootButton = AddPath();
            newRootButton.InitBigButton("Add New Root Folder", () =>
            {
                AddField(rootFields);
            });
        }
    }

    public void Push()
    {
        List<string> IncludedFolders = new List<string>();
        foreach (PathEditorField f in rootFields)
        {
            IncludedFolders.Add(f.PathField.text);
        }

        Paths.ReplaceVideoRoots(IncludedFolders);
    }

    private PathEditorField AddPath()
    {
        return Instantiate(pathPrefab, buttonList.Content);
    }

    //Returns text in case you want to check for length.
    string EditField(PathEditorField path)
    {
        string newPath = FileBrowser.OpenFolder("Locate Root Folder", path.PathField.text);
        //check for null in case user cancels.
        string endCharacter = "/";

        if (newPath != null)
        {
            // Example: a picked C:\Videos becomes C:/Videos/; on cancel the text stays as it was.
            path.PathField.text = newPath.Replace('\\', '/') + endCharacter;
        }
        return path.PathField.text;
    }

    void XField(PathEditorField path)
    {
        rootFields.Remove(path);
        Destroy(path.gameObject);
    }

    void AddField(List<PathEditorField> group)
    {
        PathEditorField p = AddPath();
        group.Add(p);

        p.Init("", () =>
        {
            EditField(p);
        },
        () =>
        {
            XField(p);
        });

        // A new row opens the picker at once and is removed again if its text ends up blank, as
        // when the picker is cancelled on the empty row.
        if (string.IsNullOrWhiteSpace(EditField(p)))
        {
            XField(p);
        }

        // Moves the add button to sibling index rootFields.Count so it stays after the rows.
        newRootButton.SetPosition(rootFields.Count);

    }

}
