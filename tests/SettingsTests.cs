/*
 * Checks that preferences survive a restart and odd input: a relocated settings folder recorded in
 * PlayerPrefs.json, stored values and defaults from Settings.cf, empty or broken files, and a .met
 * file loaded into a metric.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Settings.cf preferences, a relocated settings folder, .met files.
public class SettingsTests
{
    [Fact]
    public void PreferencesAndARelocatedFolderSurviveAFreshStart()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 1, "a.mkv:2023");
            tv.Channel("Beta", 2, "b.mp4:1000");
            tv.Start();
            // Tuning Beta and hiding metrics gives the restart something to restore.
            tv.Run("press 2", "press enter", "press hideMetrics");

            // The user moves the settings folder, then points the program at it.
            string moved = tv.Folder + "/Moved";
            // Every settings file is copied into Moved, keeping subfolders, before the program is
            // pointed at it.
            foreach (string file in Directory.GetFiles(tv.Settings, "*", SearchOption.AllDirectories))
            {
                string target = moved + "/" + Path.GetRelativePath(tv.Settings, file);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            tv.Answer(moved);
            tv.Run("press editPreferences", "click Debug", "click Relocate Settings Folder");
            // The new folder is recorded in PlayerPrefs.json, outside the settings folder, so a
            // fresh start can find it.
            Assert.Contains(moved, File.ReadAllText(tv.Folder + "/PlayerPrefs.json"));

            // Host.Reset and a second Start act as a restart; Beta and the hidden metrics come
            // back from the moved folder.
            Host.Reset();
            tv.Start();
            Assert.Equal(moved + "/", Paths.Settings);
            Assert.Equal("Beta", TV.Tuner.currentChannel.Name);
            Assert.True(TV.Find<Metrics>().Hide);
        }
    }

    [Fact]
    public void GetJSONGivesTheStoredValueOrTheDefault()
    {
        using (TV tv = new TV())
        {
            tv.Prefs("\"MainMetrics\": [\"08 File Name\", \"06 Clock\"]");
            tv.Start();
            Assert.Equal(new List<string> { "08 File Name", "06 Clock" }, TV.Find<Metrics>().MainMetricNames);
            // No aspectRatios were stored, so the default list of six is used.
            Assert.Equal(6, TV.Find<OverlayInterface>().aspectRatios.Count);
        }
    }

    // An empty Settings.cf reads as no preferences, and a corrupt static channel leaves the scan going.
    [Fact]
    public void EmptySettingsAndABrokenStaticChannelStillStart()
    {
        using (TV tv = new TV())
        {
            // The empty file still leads to defaults being written, among them Volume 100.
            File.WriteAllText(tv.Settings + "Settings.cf", "");
            tv.Start();
            Assert.Contains("\"Volume\": 100", tv.SettingsFile);
        }
        using (TV tv = new TV())
        {
            // A Static.tv holding only { still lets Alpha play.
            File.WriteAllText(tv.Settings + "Static/Static.tv", "{");
            tv.Channel("Alpha", 0, "a.mkv:2023");
            tv.Start();
            Assert.Equal("Alpha", tv.Playing());
        }
    }

    [Fact]
    public void AMetFileLoadsIntoItsMetric()
    {
        using (TV tv = new TV())
        {
            tv.Start();
            Metrics metrics = TV.Find<Metrics>();
            File.WriteAllText(tv.Folder + "/Custom.met", "{\"ClassType\": \"ClockMetric\", \"TickRate\": 2.5, \"UnixTime\": false, \"ShowAmPm\": true}");
            // The metric's name is expected to come from the file name, Custom, and its fields
            // from the JSON.
            metrics.LoadMetricFromJSON(tv.Folder + "/Custom.met");

            ClockMetric clock = Assert.IsType<ClockMetric>(metrics.AllMetrics.Last());
            Assert.Equal(("Custom", 2.5f, false, true), (clock.name, clock.TickRate, clock.UnixTime, clock.ShowAmPm));
        }
    }
}
