/*
 * Drives a scripted TV harness through the numbers editor and the preferences tabs, then checks
 * the result both in memory and on disk. Each test builds channels and calls Start, then sends
 * press, click, drag, type and wait steps through Run. File dialogs are answered ahead of time
 * with Answer, so the answer must be queued before the click that opens the dialog. Load rereads a
 * channel's .tv file and Prefs reparses the settings text, so their assertions see what was saved
 * rather than what the editors hold. Lines turns the screen text into rows, where buttons and list
 * rows show as [text] and typed fields as <n: text>.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The numbers editor (ChannelNumberEditor, ClickyNumbersEditor) and the preferences' tabs (PreferencesEditor and its editors).
public class NumbersAndPreferencesTests
{
    /// <summary>
    /// Reads the channel's file afresh, so the tests see its saved number, unlisted flag and tags,
    /// not the editor's copy.
    /// </summary>
    static Channel Load(TV tv, string name)
    {
        return Channels.LoadFromTvFile(tv.Root + "Channels/" + name + ".tv");
    }

    /// <summary>
    /// Parses the settings text as JSON; tests index it by key, such as fullscreenMode or
    /// RootFolders.
    /// </summary>
    static JObject Prefs(TV tv)
    {
        return JObject.Parse(tv.SettingsFile);
    }

    /// <summary>
    /// Each screen line becomes one element, so Contains checks whole lines rather than substrings.
    /// </summary>
    static string[] Lines(TV tv)
    {
        return tv.Screen().Split('\n');
    }

    // Starts on Alpha (1) with Beta (2), Gamma (3) and the unlisted Delta.
    static TV Start(string page)
    {
        TV tv = new TV();
        tv.Channel("Alpha", 1, "a.mkv:2023");
        tv.Channel("Beta", 2, "b.mp4:1000");
        // Gamma's entry names a file the folder lacks, and Delta's -1 leaves it unlisted; the
        // Errors, Import and Relist steps rely on both.
        tv.Channel("Gamma", 3, "gone.mp4:1000");
        tv.Channel("Delta", -1, "b.mp4:1000");
        tv.Start();
        // Typing 1 and enter tunes Alpha before the page key opens the editor under test.
        tv.Run("press 1", "press enter", "press " + page);
        return tv;
    }

    // Clicking rows multi-selects them; a click on a selected row deselects it and plays nothing.
    [Fact]
    public void UnlistRelistEditAndPlaySelectedRows()
    {
        using (TV tv = Start("editNumbers"))
        {
            // The third click deselects Alpha, so Unlist applies to Beta only and Alpha keeps
            // playing.
            tv.Run("click 01 Alpha", "click 02 Beta", "click 01 Alpha", "click Unlist");
            Assert.Equal(("Alpha", MenuPage.NUMBERS), (TV.Tuner.currentChannel.Name, Menus.CurrentPage));
            Assert.Equal((false, true), (Load(tv, "Alpha").Unlisted, Load(tv, "Beta").Unlisted));
            Assert.Contains("[Beta]", Lines(tv));
            Assert.Contains("[02]", Lines(tv));

            // Delta and Beta are both relisted; the asserts expect Delta at 00 and Beta back at
            // its old 02, since Alpha still holds 01.
            tv.Run("click Delta", "click Beta", "click Relist");
            Assert.Contains("[00 Delta]", Lines(tv));
            Assert.Contains("[02 Beta]", Lines(tv));
            Assert.Equal((false, 2), (Load(tv, "Beta").Unlisted, Load(tv, "Beta").Number));

            // Edit opens the playlist page on the selected channel; pressing editNumbers then
            // returns to the numbers page for the Play step.
            tv.Run("click 02 Beta", "click Edit");
            Assert.Equal(MenuPage.PLAYLIST, Menus.CurrentPage);
            Assert.Equal("Beta", TV.Find<PlaylistEditor>().channel.Name);
            tv.Run("press editNumbers", "click 00 Delta", "click Play");
            Assert.Equal(MenuPage.OVERLAY, Menus.CurrentPage);
            Assert.Equal("Delta", TV.Tuner.currentChannel.Name);
            // Play takes the page to the overlay, and the saved file keeps Delta listed at 0.
            Assert.Equal((false, 0), (Load(tv, "Delta").Unlisted, Load(tv, "Delta").Number));
        }
    }

    [Fact]
    public void SyncNewOpenErrorsExportAndImportList()
    {
        using (TV tv = Start("editNumbers"))
        {
            // Only the in-memory name changes; Sync is what makes the list show Bee.
            TV.Channels.NamedChannels["Beta"].Name = "Bee";
            tv.Run("click Sync");
            Assert.Contains("[02 Bee]", Lines(tv));

            // The error check is given a second of run time before its log lines are looked for.
            tv.Run("click Errors", "wait 1");
            Assert.True(tv.Logged("Gamma has 1 missing files"));
            Assert.True(tv.Logged("Alpha is short"));

            string list = tv.Folder + "/list.txt";
            // The exported file holds one name per listed channel in number order, so unlisted
            // Delta is left out.
            tv.Answer(list);
            tv.Run("click Export List");
            Assert.Equal(new[] { "Alpha", "Bee", "Gamma" }, File.ReadAllLines(list));

            // Importing numbers channels by line order from 0, so Gamma gets 0 and Alpha 1, and
            // Beta, absent from the list, ends unlisted.
            File.WriteAllLines(list, new[] { "Gamma", "Alpha" });
            tv.Answer(list);
            tv.Run("click Import List", "wait 0.3");
            Assert.Equal(0, Load(tv, "Gamma").Number);
            Assert.Equal(1, Load(tv, "Alpha").Number);
            Assert.True(Load(tv, "Beta").Unlisted);

            // New creates the answered .tv file and moves to the playlist page with it tuned; Open
            // does the same for an existing file.
            tv.Answer(tv.Root + "Channels/New.tv");
            tv.Run("click New");
            Assert.True(File.Exists(tv.Root + "Channels/New.tv"));
            Assert.Equal(("New", MenuPage.PLAYLIST), (TV.Tuner.currentChannel.Name, Menus.CurrentPage));
            tv.Answer(tv.Root + "Channels/Alpha.tv");
            tv.Run("press editNumbers", "click Open");
            Assert.Equal(("Alpha", MenuPage.PLAYLIST), (TV.Tuner.currentChannel.Name, Menus.CurrentPage));
        }
    }

    // Dropping Beta and Gamma on number 1 numbers them 1 and 2 and pushes Alpha to 3.
    [Fact]
    public void DroppingSelectedChannelsOnANumberRenumbersWithPushing()
    {
        using (TV tv = Start("editNumbers"))
        {
            // Beta and Gamma are selected and Beta is dragged onto Alpha's row; both selected
            // channels move, taking 1 and 2, and Alpha is pushed from 1 to 3.
            tv.Run("click 02 Beta", "click 03 Gamma", "drag 02 Beta 01 Alpha");
            Assert.Equal(new[] { 1, 2, 3 }, new[] { "Beta", "Gamma", "Alpha" }.Select(n => Load(tv, n).Number));
            Assert.Contains("[03 Alpha]", Lines(tv));
        }
    }

    [Fact]
    public void TagsTabSelectsRenamesMergesDeletesAndAdds()
    {
        using (TV tv = new TV())
        {
            string path = tv.Channel("Alpha", 1, "a.mkv:2023");
            // The tag array is spliced into the JSON text just before the playlist key, giving
            // Alpha the tags Kids and News before Start reads the file.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"playlist\"", "\"Tags\":[\"Kids\",\"News\"],\"playlist\""));
            tv.Start();
            // Clicking a tag makes it the current one, and the choice is written to the settings
            // at once.
            tv.Run("press 1", "press enter", "press editPreferences", "click Tags", "click News");
            Assert.Equal("News", (string)Prefs(tv)["currentTag"]);

            // Each Edit opens field 1 for a new name: Save renames, Merge with an existing name
            // leaves one copy of News, and an empty name with Delete removes the tag from the
            // channel and from Tags.AllTags.
            tv.Run("click Edit", "type 1 Cartoons", "click Save");
            Assert.Equal(new[] { "News", "Cartoons" }, Load(tv, "Alpha").Tags);
            tv.Run("click Edit", "type 1 News", "click Merge");
            Assert.Equal(new[] { "News" }, Load(tv, "Alpha").Tags);
            tv.Run("click Edit", "type 1", "click Delete");
            Assert.Empty(Load(tv, "Alpha").Tags);
            Assert.DoesNotContain("News", Tags.AllTags);

            tv.Run("click Add New Tag");
            // Add New Tag is expected to show exactly one tag row.
            Assert.Single(Lines(tv), l => l.StartsWith("[TAG "));
        }
    }

    [Fact]
    public void RootsAndChannelFoldersAreEditedAndSavedWhenTheTabCloses()
    {
        using (TV tv = Start("editPreferences"))
        {
            string a = tv.Folder + "/A", b = tv.Folder + "/B";
            // X removes the existing row before the new root is added; the second answer goes to
            // Edit, and the roots are written, with a trailing slash, only when the Channels tab
            // replaces this one.
            tv.Run("click Roots", "click X");
            tv.Answer(a);
            tv.Run("click Add New Root Folder");
            tv.Answer(b);
            tv.Run("click Edit", "click Channels");
            Assert.Equal(new[] { b + "/" }, Prefs(tv)["RootFolders"].ToObject<string[]>());

            var rows = TV.Find<ChannelPathEditor>().channelPathFields;
            tv.Run("click X");
            // Each toggle rewrites the first row's text: Deep removes the * suffix, Shallow adds
            // it, and Absolute adds the ?/ prefix.
            var steps = new (string click, string text)[] { ("Rooted", "Channels/*"), ("Deep", "Channels/"), ("Absolute", "?/Channels/"), ("Shallow", "?/Channels/*") };
            foreach (var s in steps)
            {
                tv.Run("click " + s.click);
                Assert.Equal(s.text, rows[0].PathField.text);
            }
            tv.Answer(a);
            tv.Run("click Add New Channels Folder");
            tv.Answer(b);
            // Switching to Graphics saves the channel folders: the edited row now holds B and the
            // added A follows it.
            tv.Run("click Edit", "click Graphics");
            Assert.Equal(new[] { b + "/", a + "/" }, Prefs(tv)["ChannelFolders"].ToObject<string[]>());
        }
    }

    [Fact]
    public void GraphicsTabKeepsFullscreenModeAndSizes()
    {
        using (TV tv = Start("editPreferences"))
        {
            tv.Run("click Graphics", "click Fullscreen - Native", "type 1 ");
            Assert.Contains("<1: >", Lines(tv)); // cleared to type a new value
            // The mode button already stored 1, and field 1 in Native mode sets
            // fullscreenDownscale.
            tv.Run("type 1 2");
            Assert.Equal((1, 2), ((int)Prefs(tv)["fullscreenMode"], (int)Prefs(tv)["fullscreenDownscale"]));
            // In Performance mode fields 1 and 2 are width and height; the non-numeric height
            // leaves 480 stored.
            tv.Run("click Fullscreen - Performance", "type 1 800", "type 2 tall");
            Assert.Equal((2, 800, 480), ((int)Prefs(tv)["fullscreenMode"], (int)Prefs(tv)["fullscreenWidth"], (int)Prefs(tv)["fullscreenHeight"]));
            tv.Run("click Fullscreen - Custom");
            Assert.Equal(0, (int)Prefs(tv)["fullscreenMode"]);
        }
    }

    [Fact]
    public void DebugTabButtons()
    {
        using (TV tv = Start("editPreferences"))
        {
            tv.Run("click Debug");
            Assert.Contains("Version: 1.0", Lines(tv));
            // These buttons only log the folder or file they would open, which the asserts check;
            // Backend - VLC stores VideoBackend 1.
            tv.Run("click Open Settings Folder", "click Edit Settings.cf", "click Open Logs Folder", "click Backend - VLC");
            Assert.True(tv.Logged("Opening Settings/") && tv.Logged("Opening Settings/Settings.cf") && tv.Logged("Open AppData Logs Folder"));
            Assert.Equal(1, (int)Prefs(tv)["VideoBackend"]);
            // Restart is checked by the scene name the host was asked to load.
            tv.Run("click Restart (Apply All Settings)");
            Assert.Equal("FakeTV", Host.SceneRequested);

            // Relocation stores the answered folder with a trailing slash.
            tv.Answer(tv.Folder + "/Moved");
            tv.Run("click Relocate Settings Folder");
            Assert.Equal(tv.Folder + "/Moved/", Paths.Settings);
        }
    }

    [Fact]
    public void CodesTabShowsWithTheMasterCodeAndSavesTheCodes()
    {
        using (TV tv = Start("editPreferences"))
        {
            Assert.DoesNotContain("[Codes]", Lines(tv));
            // The Codes tab is absent until scramble, the digits 1337 and enter unlock the master
            // code; reopening preferences then shows it, with that code in field 1.
            tv.Run("press editPreferences", "press scramble", "press 1", "press 3", "press 3", "press 7", "press enter", "press editPreferences", "click Codes");
            Assert.Contains("<1: 1337>", Lines(tv));
            // Leaving for Tags saves field 1 as MasterCode and field 2 as the first scramble code.
            tv.Run("type 1 4242", "type 2 5555", "click Tags");
            Assert.Equal(("4242", "5555"), ((string)Prefs(tv)["MasterCode"], (string)Prefs(tv)["ScrambleCodes"][0]));
        }
    }
}
