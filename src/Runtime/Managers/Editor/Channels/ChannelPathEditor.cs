/*
 * Edits the list of channel folders held by Paths.ChannelFolders. Pull, which runs on Start and
 * OnEnable, fills existing rows by index or instantiates new ones. It also creates the "Add New
 * Channels Folder" button once. Push, which runs on OnDisable, collects every row's text in list
 * order and hands the result to Paths.ReplaceChannelFolders. Each row's buttons are wired to the
 * edit, rooted, deep and remove handlers for that same row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ChannelPathEditor : MonoBehaviour
{
    public ReorderableList buttonList;
    public ChannelPathEditorField pathPrefab;
    /// <summary>
    /// The order of this list is the order Push writes back. The add button is kept out of it, so
    /// its label is never pushed.
    /// </summary>
    public List<ChannelPathEditorField> channelPathFields;
    ChannelPathEditorField newRootButton;
    void Start()
    {
        Pull();
    }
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
        List<string> paths = Paths.ChannelFolders;
        // Rows are reused by index, so calling Pull again does not duplicate them. Rows beyond the
        // current path count are not removed here.
        for (int i = 0; i < paths.Count; i++)
        {
            ChannelPathEditorField field;
            if (i >= channelPathFields.Count)
            {
                field = AddPath();
                channelPathFields.Add(field);
            }
            else
            {
                field = channelPathFields[i];
            }
            // The lambdas capture the loop-local `field`, so each row's buttons act on that row
            // only.
            field.Init(paths[i],
                () => { EditField(field); },
                () => { AbsoluteRootedField(field); },
                () => { DeepShallowField(field); },
                () => { XField(field); });
        }
        // The add button is created only once. On the first Pull it is instantiated after the path
        // rows, so it sits last.
        if (newRootButton == null)
        {
            //add NEW CHANNELS FOLDER button
            newRootButton = AddPath();
            newRootButton.InitBigButton("Add New Channels Folder", () => { AddField(channelPathFields); });
        }
    }
    public void Push()
    {
        List<string> paths = new List<string>();
        foreach (ChannelPathEditorField field in channelPathFields)
        {
            paths.Add(field.PathField.text);
        }
        Paths.ReplaceChannelFolders(paths);
    }
    ChannelPathEditorField AddPath()
    {
        return Instantiate(pathPrefab, buttonList.Content);
    }
    /// <summary>
    /// The folder picker opens at the row's current text. A chosen path gets slashes normalized and
    /// a trailing slash, so "C:\TV\Shows" becomes "C:/TV/Shows/". A cancel returns null and leaves
    /// the text unchanged.
    /// </summary>
    string EditField(ChannelPathEditorField path)
    {
        string newPath = FileBrowser.OpenFolder("Locate Channels Folder", path.PathField.text);
        string endCharacter = "/";
        if (newPath != null)
        {
            path.PathField.text = newPath.Replace('\\', '/') + endCharacter;
        }
        return path.PathField.text;
    }
    string AbsoluteRootedField(ChannelPathEditorField path)
    {
        path.SetRooted(!path.IsRooted);
        return path.PathField.text;
    }
    string DeepShallowField(ChannelPathEditorField path)
    {
        path.SetDeep(!path.IsDeep);
        return path.PathField.text;
    }
    void XField(ChannelPathEditorField path)
    {
        channelPathFields.Remove(path);
        Destroy(path.gameObject);
    }
    /// <summary>
    /// A new row opens the folder picker immediately. If its text is still blank afterwards, as on
    /// a cancel, the row is removed again. The add button then moves to the sibling index equal to
    /// the row count.
    /// </summary>
    void AddField(List<ChannelPathEditorField> group)
    {
        Debug.Log("Add Channel Path Field");

        ChannelPathEditorField newpath = AddPath();
        group.Add(newpath);
        newpath.Init("",
            () => { EditField(newpath); },
            () => { AbsoluteRootedField(newpath); },
            () => { DeepShallowField(newpath); },
            () => { XField(newpath); });
        if (string.IsNullOrWhiteSpace(EditField(newpath)))
        {
            XField(newpath);
        }
        newRootButton.SetPosition(channelPathFields.Count);
    }
}
