/*
 * Holds one channel as read from and written to JSON: its settings, tags and an ordered playlist
 * whose entries link back to it. Playback comes from the clock alone: the playlist has looped
 * since TimeCreated, and FindEntry turns any instant into an entry and offset, shuffling each loop
 * the same way every time when Randomized. The file methods use FileBrowser dialogs and
 * PlaylistEntry's path handling to import, move, rename and repair entries, mostly saving to
 * WindowsPath afterwards. The check methods log what they find and report it as a bool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

// A .tv file: a playlist that has been playing in a loop since TimeCreated.
public class Channel
{
    public string Name = "";
    public long TimeCreated; // unix ms
    public int Number;
    public bool Unlisted;
    public bool Static;
    public bool Filler;
    public bool Flagged;
    public bool Randomized;
    /// <summary>
    /// Zero means not scrambled; any other level is tested by ScrambleCodes before playing.
    /// </summary>
    public int ScrambleCodeLevel;
    public Vector2 AspectRatio = Vector2.zero; // zero = free
    public int SubtitleTrack = 0;
    public int AudioTrack = 1; // VLC's track 0 is "Disable"
    public float VolumePercent = 100;
    public FitMode FitMode = FitMode.LETTERBOX;
    public string LastPath = "";
    public List<string> Tags = new List<string>();
    public List<PlaylistEntry> playlist = new List<PlaylistEntry>();

    [NonSerialized]
    public string WindowsPath; // the .tv file, set by Channels.LoadFromTvFile

    /// <summary>
    /// Call after deserializing so every entry links back to this channel; AddFiles sets the same
    /// link for entries it creates.
    /// </summary>
    public void AfterLoadFromJSON()
    {
        foreach (PlaylistEntry entry in playlist)
            entry.channel = this;
    }

    #region Live playback

    /// <summary>
    /// UTC Unix milliseconds, the units of TimeCreated and of FindEntry's argument.
    /// </summary>
    public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

    public bool Scrambled { get { return ScrambleCodeLevel != 0; } }

    public bool Playable { get { return ScrambleCodes.TestCodeLevel(ScrambleCodeLevel); } }

    /// <summary>
    /// Entries with no known length (zero or less) are left out here and skipped by FindEntry, so
    /// they never play.
    /// </summary>
    public long TotalLength
    {
        get
        {
            long total = 0;
            foreach (PlaylistEntry entry in playlist)
                if (entry.Length > 0)
                    total += entry.Length;
            return total;
        }
    }

    public long TimeWithinLoop { get { return GetTimeWithinLoop(Now); } }

    public int CurrentEntryIndex
    {
        get
        {
            long offset;
            return FindEntry(Now, out offset);
        }
    }

    public PlaylistEntry CurrentEntry
    {
        get
        {
            int index = CurrentEntryIndex;
            return index < 0 ? null : playlist[index];
        }
    }

    /// <summary>
    /// C#'s % keeps the sign of the left side, so before TimeCreated the remainder is negative and
    /// total is added: with total 1000, an instant 300 ms before creation gives -300 and then 700.
    /// Empty or lengthless playlists give 0.
    /// </summary>
    public long GetTimeWithinLoop(long unixMs)
    {
        long total = TotalLength;
        if (total <= 0)
            return 0;
        long time = (unixMs - TimeCreated) % total;
        return time < 0 ? time + total : time;
    }

    // The index of the entry playing at unixMs (-1 when none) and the ms into it.
    public int FindEntry(long unixMs, out long offset)
    {
        offset = 0;
        long total = TotalLength;
        if (total <= 0)
            return -1;

        // Floor division into loop number and time within the loop: elapsed 2500 with total 1000
        // gives loop 2, time 500; elapsed -300 gives loop 0 with remainder -300, so loop becomes
        // -1 and time 700.
        long elapsed = unixMs - TimeCreated;
        long loop = elapsed / total;
        if (elapsed % total < 0)
            loop--;
        long time = elapsed - loop * total;

        // Lengths are subtracted in this loop's order until time falls inside one: with lengths
        // 400 and 600 and time 700, the first is passed leaving 300, so the result is index 1,
        // offset 300.
        foreach (int index in PlayOrder(loop))
        {
            long length = playlist[index].Length;
            if (length <= 0)
                continue;
            if (time < length)
            {
                offset = time;
                return index;
            }
            time -= length;
        }
        return -1;
    }

    // The playlist's order in the given loop: shuffled per loop when Randomized, the same for every tune-in.
    int[] PlayOrder(long loop)
    {
        // The identity order, used as is unless Randomized.
        int[] order = Enumerable.Range(0, playlist.Count).ToArray();
        if (Randomized)
        {
            // Seeded from the name and loop number, so every call for the same loop gets the same
            // shuffle, each new loop gets a new one, and renaming changes them all.
            System.Random random = new System.Random(Channels.Hash(Name + loop));
            // Fisher–Yates: each position from the end swaps with a random one at or before it.
            for (int i = order.Length - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                int swap = order[i];
                order[i] = order[j];
                order[j] = swap;
            }
        }
        return order;
    }

    #endregion

    #region Saving and files

    /// <summary>
    /// Writes to the .tv file this channel was loaded from or last moved to.
    /// </summary>
    public void Save(bool pretty = true)
    {
        SaveJSON(WindowsPath, pretty);
    }

    public void SaveJSON(string path, bool pretty)
    {
        Serializer.WriteTextFile(path, Serializer.SerializeToString(this, pretty));
    }

    /// <summary>
    /// A cancelled or blank dialog changes nothing; otherwise the channel takes the new file's name
    /// and path and is written there, leaving the old file in place.
    /// </summary>
    public void SaveAs()
    {
        string path = FileBrowser.SaveFilePanel("Save Channel As", Path.GetDirectoryName(WindowsPath), Name, "tv");
        if (string.IsNullOrWhiteSpace(path))
            return;

        MoveTo(path);
        Save();
        Debug.Log("Saved " + Name + " as " + WindowsPath);
    }

    /// <summary>
    /// Returns false when the dialog is cancelled; unlike SaveAs, the old file is moved rather than
    /// left behind.
    /// </summary>
    public bool Rename()
    {
        string path = FileBrowser.SaveFilePanel("Rename Channel", Path.GetDirectoryName(WindowsPath), Name, "tv");
        if (string.IsNullOrWhiteSpace(path))
            return false;

        string oldPath = WindowsPath;
        string oldName = Name;
        MoveTo(path);
        // MoveTo has already set WindowsPath to the new path, so the old file moves there before
        // Save overwrites it with the current contents.
        if (File.Exists(oldPath))
            File.Move(oldPath, WindowsPath);
        Save();
        Debug.Log("Renamed " + oldName + " to " + Name);
        return true;
    }

    // Points the channel at a new .tv file, keeping LOCAL entries on their files.
    void MoveTo(string path)
    {
        // LOCAL entries are made absolute while WindowsPath still names the old file, then made
        // local again against the new one; other entries are untouched.
        List<PlaylistEntry> local = playlist.Where(entry => entry.PathIsLocal).ToList();
        foreach (PlaylistEntry entry in local)
            entry.MakePathAbsolute();

        WindowsPath = Path.GetFullPath(path);
        Name = Path.GetFileNameWithoutExtension(path);

        foreach (PlaylistEntry entry in local)
            entry.MakePathLocal(this);
    }

    /// <summary>
    /// Removes only the file; this object is unchanged.
    /// </summary>
    public void Delete()
    {
        if (File.Exists(WindowsPath))
            File.Delete(WindowsPath);
        Debug.Log("Deleted channel " + Name + " (" + WindowsPath + ")");
    }

    public void ImportVideos()
    {
        // Several files may be picked; LastPath becomes the folder of the first, so the next
        // dialog opens there.
        string[] files = FileBrowser.OpenFilePanel("Import Videos", LastPath, Paths.Extensions, true);
        if (files == null || files.Length == 0)
            return;

        AddFiles(files);
        LastPath = Path.GetDirectoryName(files[0]);
        Save();
    }

    public void ImportDirectory()
    {
        string folder = FileBrowser.OpenFolder("Import Directory", LastPath);
        // A cancelled dialog returns null and nothing is imported; subfolders are not included
        // from here.
        if (folder == null)
            return;

        ImportDirectory(folder, false);
    }

    public void ImportDirectory(string folder, bool includeSubfolders)
    {
        // Only extensions of the first filter group in Paths.Extensions are imported, in
        // OrderByAlphaNumeric order, and the channel is saved straight after.
        AddFiles(FileBrowser.GetFilesOfTypes(folder, Paths.Extensions[0].Extensions, includeSubfolders).OrderByAlphaNumeric(file => file));
        LastPath = folder;
        Save();
    }

    // Adds the files that have appeared in the folders the playlist already uses.
    public void QuickUpdate()
    {
        // Known files are compared as full paths so differently written paths to one file still
        // match; only the distinct folders of existing entries are scanned, and folders that no
        // longer exist are skipped.
        HashSet<string> known = new HashSet<string>(playlist.Select(entry => PlaylistEntry.FullPath(entry.WindowsPath)));
        List<string> found = new List<string>();
        foreach (string folder in playlist.Select(entry => entry.WindowsDirectory).Distinct().ToList())
        {
            if (!Directory.Exists(folder))
                continue;
            found.AddRange(FileBrowser.GetFilesOfTypes(folder, Paths.Extensions[0].Extensions)
                .OrderByAlphaNumeric(file => file)
                .Where(file => !known.Contains(PlaylistEntry.FullPath(file))));
        }

        // Saves even when nothing new was found.
        AddFiles(found);
        Save();
    }

    /// <summary>
    /// No duplicate check here: each file becomes a new entry, linked to this channel, given its
    /// full path and then made ROOTED.
    /// </summary>
    void AddFiles(IEnumerable<string> files)
    {
        int count = 0;
        foreach (string file in files)
        {
            PlaylistEntry entry = new PlaylistEntry();
            entry.channel = this;
            entry.SetPath(PlaylistEntry.FullPath(file), true);
            entry.MakePathRooted();
            playlist.Add(entry);
            count++;
        }
        Debug.Log("Added " + count + " files to " + Name);
    }

    public void RemoveDuplicates()
    {
        HashSet<string> seen = new HashSet<string>();
        int before = playlist.Count;
        // Keeps the first entry for each WindowsPath in playlist order, comparing the strings
        // exactly; the result is not saved here.
        playlist = playlist.Where(entry => seen.Add(entry.WindowsPath)).ToList();
        Debug.Log("Removed " + (before - playlist.Count) + " duplicates from " + Name);
    }

    // Entries under folder become ROOTED relative to it.
    public void MakeAllPathsRooted(string folder)
    {
        foreach (PlaylistEntry entry in playlist)
            entry.MakeRelativeTo(PlaylistEntry.FullPath(entry.WindowsPath), folder, PathType.ROOTED);
    }

    public void ApplyPathFix(PathFix fix)
    {
        foreach (PlaylistEntry entry in playlist)
        {
            // Only entries whose file is missing are touched; fixes that give null or a path to no
            // existing file are skipped.
            if (!entry.PathIsBroken)
                continue;

            string fixedPath = fix.Apply(entry.Path);
            if (fixedPath == null || !File.Exists(fixedPath))
                continue;

            Debug.Log("Fixed " + entry.Path + " -> " + fixedPath);
            // The entry's kind of path is read before SetPath so a ROOTED or LOCAL entry can be
            // made so again afterwards.
            PathType type = entry.PathType;
            entry.SetPath(PlaylistEntry.FullPath(fixedPath), false);
            if (type == PathType.ROOTED)
                entry.MakePathRooted();
            else if (type == PathType.LOCAL)
                entry.MakePathLocal(this);
        }
    }

    public long GetTotalSizeBytes()
    {
        long size = 0;
        foreach (PlaylistEntry entry in playlist)
        {
            string path = entry.WindowsPath;
            // Missing files add nothing, so the total covers only files present.
            if (File.Exists(path))
                size += new FileInfo(path).Length;
        }
        return size;
    }

    #endregion

    #region Tags

    // True when the tag was added, false when removed.
    public bool ToggleTag(string tag)
    {
        // Remove returns false when the tag was absent, which means it must be added; the channel
        // is saved either way.
        bool added = !Tags.Remove(tag);
        if (added)
            Tags.Add(tag);
        Save();
        return added;
    }

    public void RemoveTag(string tag)
    {
        if (Tags.Remove(tag))
            Save();
    }

    public void RenameTag(string oldTag, string newTag)
    {
        // Does nothing, and doesn't save, when the names match or the old tag is absent; if the
        // new tag is already present the old one is just dropped, so no tag appears twice.
        if (oldTag == newTag || !Tags.Remove(oldTag))
            return;
        if (!Tags.Contains(newTag))
            Tags.Add(newTag);
        Save();
    }

    #endregion

    #region Checks

    public bool IsEmpty()
    {
        return playlist.Count == 0;
    }

    public bool HasBadPaths()
    {
        return playlist.Any(entry => entry.PathIsBroken);
    }

    public bool HasMissingLengths()
    {
        return playlist.Any(entry => entry.Length <= 0);
    }

    public bool HasAbsolutePaths()
    {
        return playlist.Any(entry => entry.PathType == PathType.ABSOLUTE);
    }

    public bool IsShort()
    {
        // Lengthless entries add 0 to the total, so they can make a channel count as short.
        return TotalLength < FakeTVSettings.current.shortChannelLengthMS;
    }

    public bool HasDuplicatePaths()
    {
        HashSet<string> seen = new HashSet<string>();
        // HashSet.Add returns false for a path already seen, so Any stops at the first repeat.
        return playlist.Any(entry => !seen.Add(entry.WindowsPath));
    }

    public bool HasAnyError()
    {
        // Every check runs and logs its own error, not just the first to fail.
        bool error = false;
        if (IsEmpty())
        {
            Debug.LogError(Name + " is empty");
            error = true;
        }
        if (HasBadPaths())
        {
            Debug.LogError(Name + " has " + playlist.Count(entry => entry.PathIsBroken) + " missing files");
            error = true;
        }
        if (HasMissingLengths())
        {
            Debug.LogError(Name + " has " + playlist.Count(entry => entry.Length <= 0) + " entries without a length");
            error = true;
        }
        return error;
    }

    public bool HasAnyWarning()
    {
        bool warning = false;
        if (HasAbsolutePaths())
        {
            Debug.LogWarning(Name + " has absolute paths");
            warning = true;
        }
        if (IsShort())
        {
            Debug.LogWarning(Name + " is short: " + TotalLength + " ms");
            warning = true;
        }
        if (HasDuplicatePaths())
        {
            Debug.LogWarning(Name + " has duplicate paths");
            warning = true;
        }
        // Flagged is a stored field, reported as a warning alongside the computed checks.
        if (Flagged)
        {
            Debug.LogWarning(Name + " is flagged");
            warning = true;
        }
        return warning;
    }

    #endregion

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        // Number and name on the first line, then each entry's Path as stored, one per line.
        sb.AppendLine(Number + " " + Name);
        foreach (PlaylistEntry entry in playlist)
            sb.AppendLine(entry.Path);
        return sb.ToString();
    }
}
