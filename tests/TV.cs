using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The scene, the working folder and the engine's state are one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts FakeTV as the player does, in a new working folder holding a copy of the shipped Settings/
// and a root folder with two videos (a.mkv: 2023 ms, 2 audio tracks, 1 subtitle track; b.mp4: 1000 ms).
// Add channels, then Start(); commands go through the player (Run), as a user types them.
public sealed class TV : IDisposable
{
    /// <summary>
    /// CallerFilePath is fixed at compile time; two folders up from tests/TV.cs is the repo.
    /// </summary>
    public static readonly string Repo = FindRepo();
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "faketv-" + Guid.NewGuid().ToString("N"));
    public string Root => Folder + "/root/";
    public string Settings => Folder + "/Settings/";
    public readonly List<string> Log = new List<string>();
    readonly string oldFolder = Directory.GetCurrentDirectory();

    // Folders and files are opened with the xdg-open stand-in, as the README starts the player.
    static TV()
    {
        // Prepending puts the stub ahead of any system xdg-open.
        Environment.SetEnvironmentVariable("PATH", Repo + "/stubs:" + Environment.GetEnvironmentVariable("PATH"));
    }

    public TV()
    {
        // Clears engine state that an earlier failed test may have left.
        Host.Reset();
        // Copy skips Settings.cf; Prefs("") then writes one holding only the root folder.
        Copy(Repo + "/Settings", Settings);
        Directory.CreateDirectory(Root + "Channels");
        File.Copy(Repo + "/tests/data/test.mkv", Root + "a.mkv");
        File.Copy(Repo + "/Settings/Static/Static.mp4", Root + "b.mp4");
        Prefs("");
        // Relative files such as PlayerPrefs.json land in Folder; Dispose restores the old
        // directory.
        Directory.SetCurrentDirectory(Folder);
        Application.logMessageReceived += OnLog;
    }

    // Writes Channels/NAME.tv with ROOTED entries "a.mkv:2023", "b.mp4:1000"...; returns its path.
    public string Channel(string name, int number, params string[] entries)
    {
        string path = Root + "Channels/" + name + ".tv";
        // "b.mp4:1000" becomes {"Path":"b.mp4","PathType":1,"Length":1000}; a path containing ':'
        // would be split.
        var playlist = entries.Select(e => e.Split(':')).Select(e => "{\"Path\":\"" + e[0] + "\",\"PathType\":1,\"Length\":" + e[1] + "}");
        // The file always ends with "}", which WatchingTests.Set relies on.
        File.WriteAllText(path, "{\"Number\":" + number + ",\"TimeCreated\":0,\"playlist\":[" + string.Join(",", playlist) + "]}");
        return path;
    }

    // Settings.cf: the root folder, then more preferences as JSON members ("\"Key\": value, ...").
    public void Prefs(string json)
    {
        // Root ends with "/"; further members follow after a comma.
        File.WriteAllText(Settings + "Settings.cf", "{\"RootFolders\": [\"" + Root + "\"]" + (json == "" ? "" : ", " + json) + "}");
    }

    public string SettingsFile => File.ReadAllText(Settings + "Settings.cf");

    public TV Start()
    {
        FakeTVScene.Build();
        Program.Frame();
        return this;
    }

    // Runs player commands, one a line; the answers to file dialogs are given with Answer.
    public void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Run(command);
    }

    // Presses keys on the overlay: X = scramble, arrows as ^ v < >, \n = enter, digits as themselves.
    public void Keys(string keys)
    {
        Run(keys.Select(k => "press " + (k == 'X' ? "scramble" : k == '^' ? "up" : k == 'v' ? "down"
            : k == '<' ? "left" : k == '>' ? "right" : k == '\n' ? "enter" : k.ToString())).ToArray());
    }

    public void Answer(params string[] lines)
    {
        // The trailing newline completes the last line for readers that wait for one.
        Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
    }

    public string Screen()
    {
        return Program.Screen();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static FakeTVTuner Tuner => Find<FakeTVTuner>();
    public static Channels Channels => Find<Channels>();

    // The channel the tuner last played ("Static" for the static channel).
    public string Playing()
    {
        // 13 is the length of "PlayChannel: "; Last throws if nothing has played yet.
        return Log.Last(line => line.StartsWith("PlayChannel: ")).Substring(13);
    }

    public bool Logged(string text)
    {
        return Log.Any(line => line.Contains(text));
    }

    void OnLog(string message, string stackTrace, LogType type)
    {
        Log.Add(message);
    }

    public void Dispose()
    {
        // The event is static: without this the disposed TV keeps collecting later tests' logs.
        Application.logMessageReceived -= OnLog;
        Host.Reset();
        // Leave Folder before deleting it.
        Directory.SetCurrentDirectory(oldFolder);
        Directory.Delete(Folder, true);
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            // "to" ends with "/", so plain concatenation forms the path.
            string target = to + Path.GetRelativePath(from, file);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (Path.GetFileName(file) != "Settings.cf")
                File.Copy(file, target);
        }
    }

    static string FindRepo([CallerFilePath] string thisFile = "")
    {
        return Path.GetDirectoryName(Path.GetDirectoryName(thisFile));
    }
}
