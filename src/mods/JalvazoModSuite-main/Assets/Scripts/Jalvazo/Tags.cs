using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the known tags and the selected tag. The static accessors go through the most recently
/// awakened instance.
/// </summary>
public class Tags : MonoBehaviour
{
    public string currentTag = "TAG";

    //RELEVANT SIDE NOTE: Even if I did use a HashSet, that would add per-user random order when pulling the list of tags.
    //I don't know if this would be an issue for if a child wanted to find a different order of channels with the same tags.
    public List<string> allTags = new List<string>();

    //Used by the preference editor to set the value and interact with the available tags. Note that the name CurrentTag cannot be changed.
    private static Tags current = null;
    /// <summary>
    /// This reads through the static instance, so it works only after some Tags has run Awake.
    /// Setting it shows the tag message.
    /// </summary>
    public static string CurrentTag 
    { 
        get
        {
            return current.currentTag;
        } 
        set 
        {
            current.SelectTag(value, true);
        }
    }
    public static List<string> AllTags { get { return current.allTags; } }

    private Channels channels = null;
    private OverlayInterface overlayInterface = null;
    private FakeTVTuner tuner = null;

    void Awake()
    {
        //Store this as a static value for the preference editor usually.
        current = this;

        channels = FindObjectOfType<Channels>();
        overlayInterface = FindObjectOfType<OverlayInterface>();
        tuner = FindObjectOfType<FakeTVTuner>();

        // The last selected tag is restored, defaulting to "TAG".
        currentTag = PPrefs.GetString("currentTag", "TAG");
    }

    void Start()
    {
        ScanForTags();
        // Guarantees at least one entry, so nextTag always has something to cycle to.
        if (allTags.Count == 0)
        {
            allTags.Add("TAG");
        }
    }

    void Update()
    {
        // A blank tag is never toggled. ToggleTag returning true is reported as an add.
        if (RW.Input.GetButtonDown("tag") && !string.IsNullOrWhiteSpace(currentTag))
        {
            if (tuner.currentChannel.ToggleTag(currentTag))
            {

            overlayInterface.ShowMessage("ADDED " + currentTag);
            }
            else
            {
                overlayInterface.ShowMessage("REMOVED " + currentTag);
            }
        }
        if (RW.Input.GetButtonDown("nextTag") )
        {
            Debug.Log("NextTag");
            if (allTags.Count > 0)
            {
                // An unknown tag, or the last tag, wraps to the first. With [a,b,c], c goes to a
                // and x goes to a.
                if(!allTags.Contains(currentTag) || allTags[allTags.Count - 1] == currentTag )
                {
                    SelectTag(allTags[0]);
                }
                else
                {
                    // Stops one short, because the last entry was handled above.
                    for (int i = 0; i < allTags.Count - 1; i++)
                    {
                        string t = allTags[i];
                        if (currentTag == t)
                        {
                            SelectTag(allTags[i + 1]);
                            break;
                        }
                    }
                }
            }
        }
        if (RW.Input.GetButtonDown("getTag"))
        {
            // Steps to the tag after the current one on this channel, wrapping around. If the
            // current tag is absent it picks the first. An empty list does nothing.
            List<string> currentTags = tuner.currentChannel.Tags;
            for (int i = 0; i < currentTags.Count; i++)
            {
                string t = currentTags[i];
                if (currentTag == t)
                {
                    if (i + 1 >= currentTags.Count)
                    {
                        SelectTag(currentTags[0]);
                    }
                    else
                    {
                        SelectTag(currentTags[i + 1]);
                    }
                    break;
                }
                else if (i + 1 >= currentTags.Count)
                {
                    SelectTag(currentTags[0]);
                }
            }
        }
    }

    //Check the list of channels for any tags in any of them
    public void ScanForTags()
    {
        // Without Channels or scanned channels the existing list is left as it is.
        if(channels == null || channels.AllScannedChannels == null)
        {
            Debug.Log("Can't scan for tags. Channels: " + channels);
            return;
        }

        foreach (Channel c in channels.AllScannedChannels)
        {
            foreach (string t in c.Tags)
            {
                // Tags are only ever added here, so tags no longer on any channel stay in the
                // list.
                if (!AllTags.Contains(t))
                {
                    AllTags.Add(t);
                }
            }
        }
        // Sorting sets the order that nextTag cycles through.
        AllTags.Sort();

        //If somehow the current tag doesn't show, make sure it goes back to something available
        if (allTags.Count > 0 && !allTags.Contains(currentTag))
        {
            // A correction like this is saved but shown without a message.
            SelectTag(allTags[0], false);
        }
    }

    //Select a new tag and save to PPrefs
    public void SelectTag(string tag, bool showMessage = true)
    {
        currentTag = tag;
        if (showMessage)
        {
            overlayInterface.ShowMessage("TAG " + currentTag);
        }

        // Every selection is saved immediately.
        PPrefs.SetString("currentTag", currentTag);
        PPrefs.Save();
    }

    public void DeleteTag(string tag)
    {
        // remove it from all tracked channels
        foreach (Channel c in channels.AllScannedChannels)
        {
            c.RemoveTag(tag);
        }
        allTags.Remove(tag);

        //Reset to another existing tag (or to none) if the current tag was deleted
        if (currentTag == tag)
        {
            // Falls back to an empty tag when none remain, which disables tag toggling in Update.
            SelectTag(allTags.Count > 0 ? allTags[0] : "");
        }
    }

    //Add a new tag that doesn't currently exist
    public void AddTag(string tag)
    {
        // The list is not sorted here, so the new tag stays last until the next ScanForTags.
        if (!AllTags.Contains(tag))
        {
            allTags.Add(tag);
        }
    }

    //Rename all tags from old to new.
    public void RenameTag(string oldTag, string newTag)
    {
        // If newTag already exists the two tags merge into one list entry.
        foreach (Channel c in channels.AllScannedChannels)
        {
            c.RenameTag(oldTag, newTag);
        }
        allTags.Remove(oldTag);

        if (!allTags.Contains(newTag))
        {
            allTags.Add(newTag);
        }
    }
}
