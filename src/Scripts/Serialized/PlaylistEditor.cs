/*
 * Builds the channel editor's side panel of buttons at wake-up and keeps the open channel in step
 * with the list held by clickyPlaylistEditor. Each button works on the wrapper list in
 * clickyPlaylistEditor.Data, usually only on entries whose Selected flag is set. Most buttons end
 * with PushToChannel, which copies the listed entries back into channel.playlist together with the
 * scramble code level. Sync and SyncOpen go the other way, loading a channel into the list and
 * labels. Every frame, Update pushes the list to the channel again, recolours the toggle buttons,
 * refreshes the progress count and saves on a timer; closing the panel saves and then calls
 * tuner.SwitchChannel().
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System.IO;

public class PlaylistEditor : MonoBehaviour
{
    public PlaylistEntryDisplay prefab;

    public ClickyPlaylistEditor clickyPlaylistEditor;

    public TextMeshProUGUI numberLabel;
    public TextMeshProUGUI nameLabel;

    public TextMeshProUGUI progressLabel;
    /// <summary>
    /// Container whose Content transform receives every button, spacer and scramble-code button
    /// made in Awake, in the order they are created.
    /// </summary>
    public UnityEngine.UI.Extensions.ReorderableList buttonList;

    public ConfirmDeleteBox deleteBox;

    public GameObject scrambleLock;
    public Button buttonPrefab;
    public GameObject fieldPrefab;
    public ScrambleCodesButton scrambleCodesButtonPrefab;

    public bool Reorderable = false;

    /// <summary>
    /// Returns null for an index outside the list instead of throwing. The Debug and SmartFix
    /// buttons rely on this through the ?. operator when the list is empty or shorter than the
    /// folder listing.
    /// </summary>
    private PlaylistEntryWrapper GetEntryWrapper(int index)
    {
        if (index < 0 || index >= clickyPlaylistEditor.Data.Count)
        {
            return null;
        }
        return clickyPlaylistEditor.Data[index];
    }

    private PlaylistEntry GetEntry(int index)
    {
        if (index < 0 || index >= clickyPlaylistEditor.Data.Count)
        {
            return null;
        }
        return clickyPlaylistEditor.Data[index].Entry;
    }

    private int EntryCount
    {
        get
        {
            return clickyPlaylistEditor.Data.Count;
        }
    }

    /// <summary>
    /// Counts down to the next autosave. Because it starts at zero, the first Update with a channel
    /// open saves straight away.
    /// </summary>
    private float timer = 0f;
    public bool Autosave = true;
    public float AutosaveTime = 5f;

    private FakeTVTuner tuner;
    private Channels channels;
    public Channel channel;

    private ScrambleCodesButton scrambleCodesButton;
    private Button reorderButton;
    private Button randomizedButton;
    private Button flaggedButton;
    private Button fillerButton;
    private Button staticButton;

    private Button flagEntryButton;

    const string bgstring = "ChannelEditorBackground";
    const string selectedstring = "ChannelEditorSelected";
    const string textcolorstring = "ChannelEditorText";

    Color bgColor
    {
        get
        {
            return Theme.GetColor(bgstring);
        }
    }

    /// <summary>
    /// Componentwise product of the two theme colours, so the selected colour tints the background.
    /// It marks the Reorder button while drag-and-drop is on.
    /// </summary>
    Color selectedBGColor
    {
        get
        {
            return Theme.GetColor(bgstring) * Theme.GetColor(selectedstring);
        }
    }

    /// <summary>
    /// Buttons appear in buttonList in the order they are added here. Passing advanced as create
    /// means those buttons exist only when the AdvancedMenus preference is set; otherwise AddButton
    /// makes nothing and returns null.
    /// </summary>
    void Awake()
    {
        tuner = FindObjectOfType<FakeTVTuner>();
        channels = FindObjectOfType<Channels>();

        bool advanced = PPrefs.GetBool("AdvancedMenus");

        // Lists the folder's files sorted alphanumerically and compares them with the playlist
        // entries by position: file i must have the same file name as entry i. Each match or
        // mismatch is logged, and nothing is changed.
        AddButton("Debug", () => {
            string searchDirectory = GetEntry(0)?.WindowsDirectory;
            Debug.Log("Dir: " + searchDirectory);
            searchDirectory = FileBrowser.OpenFolder("Import Directory", searchDirectory);
            if (searchDirectory == null)
                return;
            Debug.Log("Dir Now: " + searchDirectory);
            string[] extensions = Paths.Extensions[0].Extensions;
            List<string> paths = new List<string>();
            paths.AddRange(FileBrowser.GetFilesOfTypes(searchDirectory, extensions));
            List<string> newlist = paths.OrderByAlphaNumeric(file => file).ToList();

            int mismatchCount = 0;
            for (int i = 0; i < newlist.Count; i++)
            {
                string file = newlist[i];
                // Backslashes become slashes first so that Path.GetFileName splits Windows-style
                // paths on any platform.
                string fileA = Path.GetFileName(file.Replace('\\', '/'));
                // Past the end of the playlist GetEntry returns null, so any surplus files count
                // as mismatches.
                string fileB = GetEntry(i)?.FileName;
                if (fileA == fileB)
                {
                    Debug.Log(i + " (" + fileA + ") is a match.");
                }
                else
                {
                    Debug.LogError(i + " (" + fileA + ") does not match " + fileB);
                    mismatchCount++;
                }
            }
            if (mismatchCount > 0)
            {
                Debug.LogError(mismatchCount + " mismatches found!");
            }
            else
            {
                Debug.LogWarning("No mismatches! Channel almost definitely all-good.");
            }
        }, advanced);

        // Empties the list and pushes that empty playlist to the channel before re-importing the
        // first entry's folder, so the channel is rebuilt from disk. The editor is then reloaded
        // from the tuner's current channel.
        AddButton("SmartFix", () =>
        {
            string searchDirectory = GetEntry(0)?.WindowsDirectory;
            Debug.Log("Dir: " + searchDirectory);
            if (searchDirectory == null)
                return;
            clickyPlaylistEditor.Data.Clear();
            PushToChannel();
            channel.ImportDirectory(searchDirectory, true);
            SyncOpen();
        }, advanced);

        AddButton("Sync", () => {
            SyncOpen();
        }, advanced);

        // The current channel is saved before another one is created or opened, so that its edits
        // are kept.
        AddButton("New", () =>
        {
            channel.Save();
            channels.NewChannel();
            SyncOpen();
        }, "newChannel");

        AddButton("Open", () => {
            channel.Save();
            tuner.OpenChannel();
            SyncOpen();

        }, "openChannel");

        AddButton("Save", () => {
            PushToChannel();
            channel.Save();

        }, "save");

        AddButton("Save As", () => {
            PushToChannel();
            channel.SaveAs();
        }, "saveAs");

        // The channel list is rescanned, the tuner switched and the editor reloaded only when the
        // rename succeeds.
        AddButton("Rename", () => {
            PushToChannel();
            bool success = channel.Rename();

            if (success)
            {
                channels.ScanForChannels();
                tuner.SwitchChannel();

                SyncOpen();
            }

        });

        AddButton("Delete Channel", () =>
        {
            deleteBox.Toggle();
        });

        // Hooked to the confirmation box's own delete button; the "Delete Channel" button above
        // only toggles the box. After deleting, this returns to the overlay page, rescans the
        // channels and logs whether the old name is still found.
        deleteBox.deleteButton.onClick.AddListener(delegate
        {
            Menus.SwitchPage(MenuPage.OVERLAY);
            string preDelete = channel.Name;
            channel.Delete();

            channels.ScanForChannels();
            Debug.Log(preDelete + " still in scan? " + (channels.channelNames.Contains(preDelete)));
        });

        // A blank name with a null action gives a disabled button that acts as a spacer between
        // groups.
        AddButton("", null);

        AddButton("Import", () =>
        {
            channel.ImportVideos();
            Sync(channel);
        }, "importVideos");

        AddButton("Import Dir", () =>
        {
            channel.ImportDirectory();
            Sync(channel);
        }, "importDirectory");

        AddButton("Quick Update", () =>
        {
            channel.QuickUpdate();
            Sync(channel);
        }, advanced);

        AddButton("", null);

        // Works as a toggle: if every entry is already selected, all are deselected; otherwise all
        // are selected. With an empty list the counts are equal (0 = 0) and the loop does nothing.
        AddButton("Select All", () =>
        {
            bool selected = true;
            if (GetSelectedEntries().Count == EntryCount)
            {
                selected = false;
            }

            for (int i = 0; i < EntryCount; i++)
            {
                GetEntryWrapper(i).Selected = selected;
            }
        });

        // Setting Length to -1 marks selected entries as unmeasured. MetaDataScanner.Scan queues
        // only entries with Length <= 0, so these are measured again, along with any others that
        // still have no length.
        AddButton("Get Data", () => {
            for (int i = 0; i < EntryCount; i++)
            {
                if (GetEntryWrapper(i).Selected)
                {
                    GetEntry(i).Length = -1;
                }
            }
            MetaDataScanner.Scan(channel.playlist);

        }, "getData");

        // Applies the same reset as Get Data but starts no scan. The progress count drops, and the
        // lengths stay unknown until a later scan.
        AddButton("Clear Data", () => {
            for (int i = 0; i < EntryCount; i++)
            {
                if (GetEntryWrapper(i).Selected)
                {
                    GetEntry(i).Length = -1;
                }
            }
        }, advanced);


        // Runs on every entry regardless of selection. In both the stored path and the full path,
        // "%" and "#" are replaced by words, and the file is renamed on disk only when the full
        // path changed. Example: "a#1.mp4" becomes "aHashtag1.mp4".
        AddButton("Strip Symbols", () =>
        {
            for (int i = 0; i < EntryCount; i++)
            {
                string oldPath = GetEntry(i).Path;
                string oldfullPath = GetEntry(i).WindowsPath;

                string newPath = oldPath.Replace("%", "Percent");
                newPath = newPath.Replace("#", "Hashtag");

                string newfullPath = oldfullPath.Replace("%", "Percent");
                newfullPath = newfullPath.Replace("#", "Hashtag");

                GetEntry(i).Path = newPath;

                if (newfullPath != oldfullPath)
                {
                    // On Windows, separators are turned into backslashes before the move.
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        newfullPath = newfullPath.Replace('/', '\\');
                    }

                    try
                    {
                        Debug.Log("Old: " + oldfullPath + " New:  " + newfullPath);

                        if (File.Exists(oldfullPath))
                        {
                            Debug.Log("Old Path Exists");
                        }
                        File.Move(oldfullPath, newfullPath);
                    }
                    catch (Exception ex)
                    {
                        GetEntry(i).Path = oldPath; // the file kept its name
                        Debug.Log(ex.Message + ex.Data + ex.StackTrace + ex.GetType());
                    }
                }
            }
            // Renamed entries keep their earlier lengths; this queues only entries still at Length
            // <= 0.
            MetaDataScanner.Scan(channel.playlist);
        });

        // After RemoveAt, the next entry slides into index i, so i is stepped back to check that
        // entry too. Without this, the second of two adjacent selected entries would be skipped.
        AddButton("Delete", () => {
            for (int i = 0; i < EntryCount; i++)
            {
                if (GetEntryWrapper(i).Selected)
                {
                    clickyPlaylistEditor.Data.RemoveAt(i);
                    i--;
                }
            }

            PushToChannel();

        });

        // Selected entries get new paths, in order, from files picked in a browser. When the
        // picked files run out, the panel opens again for the current entry: i is stepped back and
        // pathsIndex reset. Example: with three selected entries and two files picked, the first
        // two take them and the panel reopens for the third. Cancelling pushes what was done so
        // far and stops.
        AddButton("Replace", () => {
            string[] paths = new string[0];
            int pathsIndex = 0;

            var selectedEntries = GetSelectedEntries();
            for (int i = 0; i < selectedEntries.Count; i++)
            {
                if (pathsIndex < paths.Length)
                {
                    selectedEntries[i].Entry.SetPath(paths[pathsIndex], true);
                    pathsIndex++;
                }
                else
                {
                    string originalPath = selectedEntries[i].Entry.WindowsPath;
                    paths = FileBrowser.OpenFilePanel($"Replace {originalPath}", originalPath, Paths.Extensions, true);
                    if (paths == null || paths.Length == 0)
                    {
                        PushToChannel();
                        return;
                    }

                    i--;
                    pathsIndex = 0;
                }
            }

            PushToChannel();
        });

        // Asks for a replacement file for each broken entry. If the picked file has a different
        // name, the prompt repeats for the same entry; if the name matches, the pair becomes a
        // PathFix applied to the channel. Cancelling pushes the list and ends the whole pass.
        AddButton("Fix", () => {
            for (int i = 0; i < EntryCount; i++)
            {
                PlaylistEntry entry = GetEntry(i);
                if (entry.PathIsBroken)
                {
                    //Open file browser around here with the given filename.
                    string originalPath = entry.WindowsPath;

                    string[] replacementPath = FileBrowser.OpenFilePanel("Fix " + originalPath, originalPath, Paths.Extensions, false);

                    if (replacementPath == null || replacementPath.Length == 0)
                    {

                        PushToChannel();
                        return;
                    }

                    string replacementFullPath = replacementPath[0];

                    if (Path.GetFileName(replacementFullPath) != Path.GetFileName(originalPath))
                    {
                        i--;
                    }
                    else
                    {
                        Debug.Log("entry.Path: " + entry.Path);
                        Debug.Log("Replacement Full Path: " + replacementFullPath);

                        PathFix pathFix = new PathFix(entry.Path, replacementFullPath);

                        channel.ApplyPathFix(pathFix);
                    }
                }
            }
        });

        // Applies each fix in PathFix.RecentFixes to this channel.
        AddButton("Try Fixes", () => {
            foreach (PathFix fix in PathFix.RecentFixes)
            {
                channel.ApplyPathFix(fix);
            }
        });

        AddButton("Remove Dupes", () => {
            channel.RemoveDuplicates();
            Sync(channel);
        }, advanced);

        // Opens a window on the folder of the first selected entry only.
        AddButton("Explorer", () => {

            for (int i = 0; i < EntryCount; i++)
            {
                if (GetEntryWrapper(i).Selected)
                {
                    ExplorerWindow.Launch(GetEntry(i).WindowsDirectory);
                    return;
                }
            }
        });

        AddButton("Make Rooted", () => {
            for (int i = 0; i < EntryCount; i++)
            {
                if (GetEntryWrapper(i).Selected)
                {
                    GetEntry(i).MakePathRooted();
                }
            }
            PushToChannel();
        });

        AddButton("Make Absolute", () => {
            for (int i = 0; i < EntryCount; i++)
            {
                if (GetEntryWrapper(i).Selected)
                {
                    GetEntry(i).MakePathAbsolute();
                }
            }
            PushToChannel();
        });

        AddButton("Make Local", () => {
            for (int i = 0; i < EntryCount; i++)
            {
                if (GetEntryWrapper(i).Selected)
                {
                    GetEntry(i).MakePathLocal(channel);
                }
            }
            PushToChannel();
        }, advanced);

        // The lambda reads reorderButton, which holds this call's result before any click can
        // happen.
        reorderButton = AddButton("Reorder", () => {
            clickyPlaylistEditor.dragAndDrop = !clickyPlaylistEditor.dragAndDrop;
            reorderButton.image.color = clickyPlaylistEditor.dragAndDrop ? selectedBGColor : bgColor;
        }, advanced);

        // Brings selected entries to the top by passing every unselected entry, in current order,
        // to MoveEntryToBottom.
        AddButton("To Top", () => {
            List<PlaylistEntryWrapper> unselectedEntries = GetUnselectedEntries();
            for (int i = 0; i < unselectedEntries.Count; i++)
            {
                clickyPlaylistEditor.MoveEntryToBottom(unselectedEntries[i]);
            }
        });

        AddButton("To Bottom", () => {
            List<PlaylistEntryWrapper> selectedEntries = GetSelectedEntries();
            for (int i = 0; i < selectedEntries.Count; i++)
            {
                clickyPlaylistEditor.MoveEntryToBottom(selectedEntries[i]);
            }
        });

        AddButton("", null);

        // Replaces the selection with exactly the flagged entries and deselects all others.
        AddButton("Select Flagged", () => {
            for (int i = 0; i < EntryCount; i++)
            {
                GetEntryWrapper(i).Selected = GetEntry(i).Flagged;
            }
        });

        flagEntryButton = AddButton("Flag", () => {
            List<PlaylistEntryWrapper> selectedEntries = GetSelectedEntries();
            for (int i = 0; i < selectedEntries.Count; i++)
            {
                selectedEntries[i].Entry.Flagged = true;
            }
            PushToChannel();
        });

        flagEntryButton = AddButton("Un-Flag", () => {
            List<PlaylistEntryWrapper> selectedEntries = GetSelectedEntries();
            for (int i = 0; i < selectedEntries.Count; i++)
            {
                selectedEntries[i].Entry.Flagged = false;
            }
            PushToChannel();
        });

        AddButton("", null);

        // These toggles only flip the channel property; Update colours the button gray while the
        // property is on.
        randomizedButton = AddButton("Random", () => {
            channel.Randomized = !channel.Randomized;
        });

        AddButton("", null, advanced);

        fillerButton = AddButton("Filler", () => {
            channel.Filler = !channel.Filler;
        }, advanced);

        staticButton = AddButton("Static", () => {
            channel.Static = !channel.Static;
        }, advanced);

        flaggedButton = AddButton("Flagged", () =>
        {
            channel.Flagged = !channel.Flagged;
        });

        AddButton("", null);

        // Hidden at first. Update shows it each frame only while ScrambleCodes.TestMasterCode()
        // passes.
        scrambleCodesButton = AddScrambleCodesButton();
        scrambleCodesButton.gameObject.SetActive(false);

        AddButton("", null, advanced);

        AddButton("PathType Relative", () =>
        {
            for (int i = 0; i < EntryCount; i++)
            {
                if (GetEntryWrapper(i).Selected)
                {
                    GetEntry(i).PathType = PathType.ROOTED;
                }
            }
        }, advanced);


        AddButton("Scroll Bottom", () =>
        {
            clickyPlaylistEditor.ScrollToNumber(clickyPlaylistEditor.ScrollMax, false);
        }, advanced);

    }


    /// <summary>
    /// The null checks on staticButton and fillerButton cover advanced-only buttons, which are null
    /// when AdvancedMenus is off.
    /// </summary>
    private void Update()
    {
        scrambleCodesButton.gameObject.SetActive(ScrambleCodes.TestMasterCode());

        if (channel != null)
        {
            randomizedButton.image.color = channel.Randomized ? Color.gray : Color.white;

            if(staticButton != null) staticButton.image.color = channel.Static ? Color.gray : Color.white;
            if(fillerButton != null) fillerButton.image.color = channel.Filler ? Color.gray : Color.white;
            if(flaggedButton != null) flaggedButton.image.color = channel.Flagged ? Color.gray : Color.white;

            // Pushing every frame keeps channel.playlist matching the list, so the autosave and
            // the save in OnDisable both write the current edits.
            PushToChannel();

            // Example: with AutosaveTime 5, the channel is saved on the first frame and then about
            // every 5 seconds while a channel is open.
            if (Autosave)
            {
                timer -= Time.deltaTime;

                if (timer <= 0)
                {
                    timer = AutosaveTime;
                    channel.Save();
                }
            }

            UpdateProgressLabel();
        }
    }

    /// <summary>
    /// Saves the open channel, if any, and then always calls tuner.SwitchChannel().
    /// </summary>
    public void OnDisable()
    {
        Debug.Log("Playlist Editor Closed");

        if (channel != null)
        {
            channel.Save();
        }

        tuner.SwitchChannel();
    }

    public void OnEnable()
    {
        deleteBox.Hide();
    }

    /// <summary>
    /// Builds a new list, so callers can reorder or edit entries while walking it.
    /// </summary>
    private List<PlaylistEntryWrapper> GetSelectedEntries()
    {
        List<PlaylistEntryWrapper> selectedEntries = new List<PlaylistEntryWrapper>();
        for (int i = 0; i < EntryCount; i++)
        {
            if (GetEntryWrapper(i).Selected)
            {
                selectedEntries.Add(GetEntryWrapper(i));
            }
        }
        return selectedEntries;
    }

    private List<PlaylistEntryWrapper> GetUnselectedEntries()
    {
        List<PlaylistEntryWrapper> unselectedEntries = new List<PlaylistEntryWrapper>();
        for (int i = 0; i < EntryCount; i++)
        {
            if (!GetEntryWrapper(i).Selected)
            {
                unselectedEntries.Add(GetEntryWrapper(i));
            }
        }
        return unselectedEntries;
    }

    /// <summary>
    /// Reads the tuner's current channel fresh each time, so New, Open and SmartFix show whichever
    /// channel those calls left current.
    /// </summary>
    public void SyncOpen()
    {
        channel = FindObjectOfType<FakeTVTuner>().currentChannel;
        Sync(channel);
    }

    /// <summary>
    /// Loads the given channel into the list and labels. It does not change the channel field that
    /// PushToChannel and the autosave use.
    /// </summary>
    public void Sync(Channel channel)
    {
        clickyPlaylistEditor.UpdateList(channel);

        numberLabel.text = channel.Number.ToString();
        nameLabel.text = channel.Name;

        //Locked or unlocked appearance for the thumbnail button
        scrambleLock.SetActive(!channel.Playable);

        scrambleCodesButton.SetCode(channel.ScrambleCodeLevel);

        UpdateProgressLabel();
    }

    /// <summary>
    /// Counts entries with a known length (Length &gt; 0). Example: 7 measured out of 42 shows
    /// "007/042"; counts of 1000 or more print every digit.
    /// </summary>
    void UpdateProgressLabel()
    {
        int m = EntryCount;
        int n = 0;

        for (int i = 0; i < m; i++)
        {
            if (GetEntry(i).Length > 0)
            {
                n++;
            }
        }

        progressLabel.text = n.ToString("000") + "/" + m.ToString("000");
    }

    /// <summary>
    /// Overload for buttons that exist only when create is true and carry no control name.
    /// </summary>
    private Button AddButton(string name, System.Action action, bool create)
    {
        return AddButton(name, action, null, create);
    }


    /// <summary>
    /// Returns null and creates nothing when create is false, so fields holding the result may be
    /// null. A null action leaves the button disabled. controlName is handed to the RWButtonHotkey
    /// on the prefab.
    /// </summary>
    private Button AddButton(string name, System.Action action, string controlName = null, bool create = true)
    {
        if (!create)
        {
            return null;
        }

        Button button = GameObject.Instantiate(buttonPrefab, buttonList.Content);
        button.enabled = action != null;
        var text = button.GetComponentInChildren<TextMeshProUGUI>();
        text.text = name;
        text.color = Theme.GetColor(textcolorstring);
        button.onClick.AddListener(delegate { action(); });
        button.GetComponent<RWButtonHotkey>().ControlName = controlName;
        return button;
    }

    /// <summary>
    /// Creates a labelled input field from fieldPrefab in the same container and returns its
    /// TMP_InputField.
    /// </summary>
    private TMP_InputField AddInputField(string name)
    {
        var field = GameObject.Instantiate(fieldPrefab, buttonList.Content);
        var text = field.GetComponentInChildren<TextMeshProUGUI>();
        text.text = name;
        text.color = Theme.GetColor(textcolorstring);
        return field.GetComponentInChildren<TMP_InputField>();
    }

    private ScrambleCodesButton AddScrambleCodesButton()
    {
        return GameObject.Instantiate(scrambleCodesButtonPrefab, buttonList.Content);
    }

    /// <summary>
    /// Returns a new list of the wrapped entries in their displayed order.
    /// </summary>
    private List<PlaylistEntry> GetModifiedPlaylist()
    {
        List<PlaylistEntry> result = new List<PlaylistEntry>();
        var currentData = clickyPlaylistEditor.Data;
        for (int i = 0; i < currentData.Count; i++)
        {
            result.Add(currentData[i].Entry);
        }
        return result;
    }

    /// <summary>
    /// Does nothing when no channel is open. Otherwise it also stores the code shown on the
    /// scramble button as the channel's level.
    /// </summary>
    private void PushToChannel()
    {
        if(channel != null)
        {
            channel.playlist = GetModifiedPlaylist();

            channel.ScrambleCodeLevel = scrambleCodesButton.GetCode();
        }
    }
}
