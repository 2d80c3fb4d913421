using System.Collections.Generic;

// A moved folder: the old and new folder parts around the tail two paths share.
public class PathFix
{
    public static List<PathFix> RecentFixes = new List<PathFix>();

    public string OldFolder;
    public string NewFolder;

    public PathFix(string oldPath, string newFullPath)
    {
        string[] oldParts = oldPath.Replace('\\', '/').Split('/');
        string[] newParts = newFullPath.Replace('\\', '/').Split('/');

        int shared = 0;
        while (shared < oldParts.Length && shared < newParts.Length
            && oldParts[oldParts.Length - 1 - shared] == newParts[newParts.Length - 1 - shared])
        {
            shared++;
        }

        OldFolder = Join(oldParts, oldParts.Length - shared);
        NewFolder = Join(newParts, newParts.Length - shared);

        if (!RecentFixes.Exists(fix => fix.OldFolder == OldFolder && fix.NewFolder == NewFolder))
            RecentFixes.Add(this);
    }

    // path moved to the new folder, or null when it is not under the old one.
    public string Apply(string path)
    {
        path = path.Replace('\\', '/');
        if (!path.StartsWith(OldFolder, System.StringComparison.Ordinal))
            return null;
        return NewFolder + path.Substring(OldFolder.Length);
    }

    static string Join(string[] parts, int count)
    {
        return count <= 0 ? "" : string.Join("/", parts, 0, count) + "/";
    }
}
