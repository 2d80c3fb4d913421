/*
 * One playlist item: a stored path plus a PathType saying how to resolve it, a length and a flag.
 * WindowsPath turns the stored path into a usable full path. The three MakePath methods start from
 * that resolved path and rewrite Path and PathType. LOCAL entries need channel set before they
 * resolve, and CurrentTime asks that channel which entry is playing now.
 */
using System;
using System.IO;

public enum PathType
{
    ABSOLUTE, // Path is the full path
    ROOTED,   // Path is relative to the first of Paths.Roots that holds it
    LOCAL     // Path is relative to the channel file's folder
}

public class PlaylistEntry
{
    public string Path = "";
    public PathType PathType = PathType.ABSOLUTE;
    public long Length = -1; // ms, -1 until measured
    public bool Flagged;

    /// <summary>
    /// The Serializer skips NonSerialized fields, so channel is empty after loading. Until it is
    /// set again, LOCAL paths resolve to the bare relative path and CurrentTime gives 0.
    /// </summary>
    [NonSerialized]
    public Channel channel;

    public string WindowsPath
    {
        get
        {
            string path = Path.Replace('\\', '/');
            switch (PathType)
            {
                case PathType.ROOTED:
                    // Remembers the first candidate so that a missing file still resolves under a
                    // root. With roots A and B and "x" existing only under B, the result is "B/x".
                    // If it exists under neither, the result is "A/x"; with no roots it is "x".
                    string first = null;
                    foreach (string root in Paths.Roots)
                    {
                        string full = AsFolder(root) + path;
                        if (File.Exists(full))
                            return full;
                        if (first == null)
                            first = full;
                    }
                    return first ?? path;
                case PathType.LOCAL:
                    if (channel == null || string.IsNullOrEmpty(channel.WindowsPath))
                        return path;
                    return AsFolder(System.IO.Path.GetDirectoryName(channel.WindowsPath)) + path;
                default:
                    return path;
            }
        }
    }

    public string FilePath { get { return WindowsPath; } }

    public string WindowsDirectory { get { return System.IO.Path.GetDirectoryName(WindowsPath); } }

    public string FileName { get { return System.IO.Path.GetFileName(Path.Replace('\\', '/')); } }

    public bool PathIsRooted { get { return PathType == PathType.ROOTED; } }

    public bool PathIsLocal { get { return PathType == PathType.LOCAL; } }

    /// <summary>
    /// Each call checks the file system, and a ROOTED path may check once per root.
    /// </summary>
    public bool PathIsBroken { get { return !File.Exists(WindowsPath); } }

    // ms into this entry at this moment (0 when it is not the one playing)
    public long CurrentTime
    {
        get
        {
            if (channel == null)
                return 0;
            long offset;
            int index = channel.FindEntry(Channel.Now, out offset);
            // The entry found at Now is compared by reference, so another entry with the same path
            // still gets 0.
            return index >= 0 && channel.playlist[index] == this ? offset : 0;
        }
    }

    public void SetPath(string fullPath, bool clearLength)
    {
        Path = fullPath.Replace('\\', '/');
        PathType = PathType.ABSOLUTE;
        if (clearLength)
            Length = -1;
    }

    public void MakePathRooted()
    {
        // If no root holds the file, Path and PathType are left unchanged.
        string full = FullPath(WindowsPath);
        foreach (string root in Paths.Roots)
        {
            if (MakeRelativeTo(full, root, PathType.ROOTED))
                return;
        }
    }

    public void MakePathAbsolute()
    {
        SetPath(FullPath(WindowsPath), false);
    }

    public void MakePathLocal(Channel channel)
    {
        string full = FullPath(WindowsPath);
        this.channel = channel;
        MakeRelativeTo(full, System.IO.Path.GetDirectoryName(channel.WindowsPath), PathType.LOCAL);
    }

    // Old channel files: a full path is ABSOLUTE, anything else ROOTED.
    public void TempFixPathType()
    {
        // Whether a path counts as fully qualified depends on the platform the program runs on.
        PathType = System.IO.Path.IsPathFullyQualified(Path) ? PathType.ABSOLUTE : PathType.ROOTED;
    }

    internal bool MakeRelativeTo(string fullPath, string folder, PathType type)
    {
        folder = AsFolder(FullPath(folder));
        // The prefix test is ordinal and case-sensitive, and the trailing slash from AsFolder
        // keeps "/tv" from matching "/tv2/a.mkv". For example, folder "/tv" with "/tv/show/a.mkv"
        // gives Path "show/a.mkv".
        if (!fullPath.StartsWith(folder, StringComparison.Ordinal))
            return false;
        Path = fullPath.Substring(folder.Length);
        PathType = type;
        return true;
    }

    internal static string FullPath(string path)
    {
        // A relative path is resolved against the current working directory. Slashes are made
        // forward so prefix tests compare like with like.
        return System.IO.Path.GetFullPath(path).Replace('\\', '/');
    }

    static string AsFolder(string folder)
    {
        folder = folder.Replace('\\', '/');
        return folder.EndsWith("/") ? folder : folder + "/";
    }
}
