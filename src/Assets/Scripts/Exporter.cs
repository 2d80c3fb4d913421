using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Sirenix.Utilities;

public class Exporter : MonoBehaviour
{
    private static Exporter current; // to use coroutines from a static function

    public string folder = "";

    public bool UniformNames = true;

    void Awake()
    {
        // The stored preference overrides the inspector value and defaults to true when unset.
        UniformNames = PPrefs.GetBool("ExportUniformNames", true);
        current = this; 
    }

    // Update is called once per frame
    void Update()
    {

    }


    public static void ExportChannel(Channel channel)
    {
        Debug.Log("Export Channel");

        // Uniform names are forced whenever two playlist file names collide. Otherwise both copies
        // would target one path, and tryCopy would refuse the second or overwrite it.
        var uniformNames = current.UniformNames || !AreFilenamesUnique(channel);

        if (!current.UniformNames)
            Debug.Log(channel.Name + " is unique: " + !uniformNames);

        current.StartCoroutine(ExportChannelCOR(channel, uniformNames));
    }

    /// <summary>
    /// Saves the .tv file into "&lt;folder&gt;/Channels" and reloads it. Copies each entry's file
    /// into "&lt;folder&gt;/&lt;channel name&gt;" and repoints the reloaded entries. Then roots all
    /// paths at folder and saves. It runs as a coroutine so it can pause between files.
    /// </summary>
    static IEnumerator ExportChannelCOR(Channel channel, bool uniformNames)
    {
        Debug.Log("Debug: Export Channel (Simple)");

        // open file browser to choose folder
        var folder = FileBrowser.OpenFolder("Export Channel", current.folder);

        if (!folder.IsNullOrWhitespace()) // user did not cancel browsing
        {
            current.folder = folder; // save folder

            Debug.Log("folder: " + folder);

            var channelName = channel.Name;

            folder = folder.Replace('\\', '/');

            string foldername = channelName;
            Debug.Log("foldername: " + foldername);
            // A chosen folder that already ends with the channel name receives the files directly.
            // For example, "D:/Shows/News" for channel "News" saves into "D:/Shows/News/", not
            // "D:/Shows/News/News".
            if (folder.EndsWith(foldername)) // chosen root folder ends with channelname folder
                foldername = "";
            // Both savefolder and channelfolder are built by plain concatenation, so folder must
            // end in a slash.
            if (!folder.EndsWith("/"))
                folder += "/";

            string savefolder = folder + foldername; // new sub folder in folder with channelname

            Debug.Log("savefolder: " + savefolder);
            if (!Directory.Exists(savefolder))
                Directory.CreateDirectory(savefolder);


            var channelfolder = folder + "Channels";
            if (!Directory.Exists(channelfolder))
                Directory.CreateDirectory(channelfolder);
            
            string jsonpath = channelfolder + "/" + channelName + ".tv";

            Debug.Log("jsonpath: " + jsonpath);

            channel.SaveJSON(jsonpath, true);
            // Entries are changed on the reloaded channel by the same index as channel.playlist,
            // so both must hold the same number of entries.
            var newChannel = Channels.LoadFromTvFile(jsonpath);

            for (var i = 0; i < channel.playlist.Count; i++)
            {
                var item = channel.playlist[i];

                var abspath = item.WindowsPath;

                var filename = item.FileName;

                if (uniformNames)
                {
                    // make uniform filename
                    string fileext = Path.GetExtension(abspath); // maintain extension

                    // The number is 1-based and the source extension is kept. For example, the
                    // third entry of "News" from "a.mkv" becomes "News 3.mkv".
                    filename = channelName + " " + (i + 1) + fileext;
                }

                var savepath = savefolder + "/" + filename; // file location for channel playlist export

                newChannel.playlist[i].Path = savepath;
                newChannel.playlist[i].PathType = PathType.ABSOLUTE; // set to save external path!

                Debug.Log("Entry " + (i + 1) + "/" + channel.playlist.Count + " " + newChannel.playlist[i].WindowsPath);

                // A different file already at the destination is left in place, and the entry goes
                // back to its source path.
                if (!tryCopy(abspath, savepath))
                {
                    Debug.LogError(savepath + " is a different file, not copied over; the entry keeps " + abspath);
                    newChannel.playlist[i].Path = abspath;
                }

                // Pauses 0.1 s per file, so exporting 50 entries takes at least 5 seconds.
                yield return new WaitForSeconds(0.1f);
            }

            Debug.LogWarning("Finished Copy!");

            Debug.Log(newChannel.ToString());

            yield return new WaitForEndOfFrame();

            Debug.LogWarning("Making paths rooted");
            // This runs after every entry has its final path, so rooting sees the copied locations
            // or the kept source paths.
            newChannel.MakeAllPathsRooted(folder); // store path relative to chosen folder

            Debug.Log(newChannel.ToString());

            yield return new WaitForEndOfFrame();

            newChannel.Save();

            Debug.LogWarning("Finished Export!");
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Only hash codes are compared. Two different names with the same hash also count as
    /// duplicates, which just forces uniform names.
    /// </summary>
    static bool AreFilenamesUnique(Channel channel)
    {
        var hashes = new Dictionary<int, int>();

        for (int i = 0; i < channel.playlist.Count; i++)
        {
            var hash = channel.playlist[i].FileName.GetHashCode();

            if (hashes.ContainsKey(hash))
            {
                return false; // no longer unique
            }

            hashes.Add(hash, hash);
        }

        return true; // unique filenames!
    }

    static bool tryCopy(string sourceFileName, string destFileName)
    {
        // A missing destination is always copied. An identical existing file is overwritten with
        // the same bytes.
        if (File.Exists(destFileName) && !FileCompare(sourceFileName, destFileName))
            return false; // files are not identical, skip!

        File.Copy(sourceFileName, destFileName, true);

        return true;
    }

    /// <summary>
    /// The early return compares path strings only. Two different spellings of one file are still
    /// opened and compared byte by byte.
    /// </summary>
    static bool FileCompare(string file1, string file2)
    {
        int file1byte;
        int file2byte;
        FileStream fs1;
        FileStream fs2;

        // Determine if the same file was referenced two times.
        if (file1 == file2)
        {
            // Return true to indicate that the files are the same.
            return true;
        }

        // Open the two files.
        fs1 = new FileStream(file1, FileMode.Open, FileAccess.Read);
        fs2 = new FileStream(file2, FileMode.Open, FileAccess.Read);

        // Check the file sizes. If they are not the same, the files
        // are not the same.
        if (fs1.Length != fs2.Length)
        {
            // Close the file
            fs1.Close();
            fs2.Close();

            // Return false to indicate files are different
            return false;
        }
        // Read and compare a byte from each file until either a
        // non-matching set of bytes is found or until the end of
        // file1 is reached.
        do
        {
            // Read one byte from each file.
            file1byte = fs1.ReadByte();
            file2byte = fs2.ReadByte();
        }
        while ((file1byte == file2byte) && (file1byte != -1));

        // Close the files.
        fs1.Close();
        fs2.Close();

        // Return the success of the comparison. "file1byte" is
        // equal to "file2byte" at this point only if the files are
        // the same.
        return ((file1byte - file2byte) == 0);
    }

}
