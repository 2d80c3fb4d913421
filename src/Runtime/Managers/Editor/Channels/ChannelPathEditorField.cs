/*
 * The two options live only in the field's text: IsRooted and IsDeep read the markers, and
 * SetRooted and SetDeep add or strip them only when the state changes. The button labels are
 * redrawn from the text every frame. Init wires the base edit and remove actions plus both
 * buttons, which call the given actions rather than toggling anything themselves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// A channels folder row: "?/" in front means under every root, "*" at the end means with subfolders.
public class ChannelPathEditorField : PathEditorField
{
    public Button RootedButton, DeepButton;

    const string rootedPrefix = "?/";
    const string deepSuffix = "*";

    public bool IsRooted
    {
        get { return PathField.text.StartsWith(rootedPrefix); }
    }

    public bool IsDeep
    {
        get { return PathField.text.EndsWith(deepSuffix); }
    }

    // The Edit button rewrites the text, so the labels follow it.
    void Update()
    {
        UpdateLabels();
    }

    public void Init(string path, Action EditAction, Action RootedAction, Action DeepAction, Action XAction)
    {
        Init(path, EditAction, XAction);

        // Clearing first means calling Init again on a reused row does not stack handlers.
        RootedButton.onClick.RemoveAllListeners();
        RootedButton.onClick.AddListener(() =>
        {
            RootedAction();
        });

        DeepButton.onClick.RemoveAllListeners();
        DeepButton.onClick.AddListener(() =>
        {
            DeepAction();
        });

        UpdateLabels();
    }

    public void SetRooted(bool rooted)
    {
        // Calling SetRooted or SetDeep again with the same value changes nothing. For example,
        // "?/shows*" with SetRooted(false) then SetDeep(false) becomes "shows".
        if (rooted && !IsRooted)
            PathField.text = rootedPrefix + PathField.text;
        else if (!rooted && IsRooted)
            PathField.text = PathField.text.Substring(rootedPrefix.Length);
        UpdateLabels();
    }

    public void SetDeep(bool deep)
    {
        if (deep && !IsDeep)
            PathField.text = PathField.text + deepSuffix;
        else if (!deep && IsDeep)
            PathField.text = PathField.text.Substring(0, PathField.text.Length - deepSuffix.Length);
        UpdateLabels();
    }

    void UpdateLabels()
    {
        // Both buttons must have a TextMeshProUGUI child, which is looked up on every call, and
        // therefore every frame.
        RootedButton.GetComponentInChildren<TextMeshProUGUI>().text = IsRooted ? "Rooted" : "Absolute";
        DeepButton.GetComponentInChildren<TextMeshProUGUI>().text = IsDeep ? "Deep" : "Shallow";
    }
}
