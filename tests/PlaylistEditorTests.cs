/*
 * Opens the playlist editor on channel Alpha and works its buttons family by family, checking the
 * editor's rows, its entries and the saved .tv file. Open sets preferences before Start and turns
 * Autosave off, so the file changes only on Save, a hotkey, closing the editor or Autosave turned
 * back on. It then presses editChannel to show the editor, and pressing editChannel again closes
 * it and writes the file. Rows reads the editor's live rows and Saved rereads the file, so a test
 * can tell an edit apart from its save. Clicking a row toggles its selection, which later steps
 * rely on when they click a row a second time.
 */
using System.IO;
using System.Linq;
using Xunit;

// The playlist editor's buttons (PlaylistEditor, ClickyPlaylistEditor): a test per family of buttons.
public class PlaylistEditorTests
{
    /// <summary>
    /// Labels shown only with AdvancedMenus; tests look for each as a whole screen line, [label]
    /// plus a newline, so a label inside a longer one does not count.
    /// </summary>
    static readonly string[] Advanced = { "Debug", "SmartFix", "Sync", "Quick Update", "Clear Data", "Remove Dupes", "Make Local", "Reorder", "Filler", "Static", "PathType Relative", "Scroll Bottom" };

    // Starts on channel 1 (Alpha) with the editor open, autosave off; AdvancedMenus as asked.
    static PlaylistEditor Open(TV tv, bool advanced, params string[] entries)
    {
        // The preference is written before Start so the started editor sees it.
        if (advanced)
            tv.Prefs("\"AdvancedMenus\": true");
        tv.Channel("Alpha", 1, entries);
        tv.Start();
        PlaylistEditor editor = TV.Find<Menus>().playlistEditor.GetComponent<PlaylistEditor>();
        editor.Autosave = false;
        tv.Run("press 1", "press enter", "press editChannel");
        return editor;
    }

    static string[] Saved(TV tv, string name = "Alpha")
    {
        return Channels.LoadFromTvFile(tv.Root + "Channels/" + name + ".tv").playlist.Select(e => e.Path).ToArray();
    }

    static string[] Rows(PlaylistEditor editor)
    {
        return editor.clickyPlaylistEditor.Data.Select(w => w.Entry.Path).ToArray();
    }

    [Fact]
    public void SaveSaveAsHotkeyAutosaveSelectAllAndDelete()
    {
        using (TV tv = new TV())
        {
            PlaylistEditor editor = Open(tv, false, "a.mkv:2023", "b.mp4:1000");
            string screen = tv.Screen();
            // Without AdvancedMenus none of these labels is on screen.
            Assert.All(Advanced, b => Assert.DoesNotContain("[" + b + "]\n", screen));

            // Delete changes only the rows; the file still lists both entries until Save.
            tv.Run("click b.mp4", "click Delete");
            Assert.Equal(new[] { "a.mkv" }, Rows(editor));
            Assert.Equal(2, Saved(tv).Length);
            tv.Run("click Save");
            Assert.Equal(new[] { "a.mkv" }, Saved(tv));

            // With the file gone, the save hotkey alone has to recreate it.
            File.Delete(tv.Root + "Channels/Alpha.tv");
            tv.Run("press save");
            Assert.Equal(new[] { "a.mkv" }, Saved(tv));

            // A second Select All clears the selection; the third selects every row again before
            // Delete empties the list, and turning Autosave back on writes the empty playlist
            // after a short wait.
            tv.Run("click Select All", "click Select All");
            Assert.False(editor.clickyPlaylistEditor.Data[0].Selected);
            tv.Run("click Select All", "click Delete");
            editor.Autosave = true;
            tv.Run("wait 0.1");
            Assert.Empty(Saved(tv));

            // Save As writes the current, empty playlist to the answered file and leaves Alpha.tv
            // in place.
            tv.Answer(tv.Root + "Channels/Copy.tv");
            tv.Run("click Save As");
            Assert.Empty(Saved(tv, "Copy"));
            Assert.True(File.Exists(tv.Root + "Channels/Alpha.tv"));
        }
    }

    [Fact]
    public void NewOpenRenameAndDeleteChannel()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Beta", 2, "b.mp4:1000");
            PlaylistEditor editor = Open(tv, false, "a.mkv:2023");
            string channels = tv.Root + "Channels/";

            // Each dialog button takes the queued answer: New makes Gamma.tv, Open switches to
            // Beta, and Rename moves Beta.tv to Delta.tv with its playlist.
            tv.Answer(channels + "Gamma.tv");
            tv.Run("click New");
            Assert.True(File.Exists(channels + "Gamma.tv"));
            Assert.Equal("Gamma", editor.nameLabel.text);

            tv.Answer(channels + "Beta.tv");
            tv.Run("click Open");
            Assert.Equal("Beta", editor.nameLabel.text);

            tv.Answer(channels + "Delta.tv");
            tv.Run("click Rename");
            Assert.False(File.Exists(channels + "Beta.tv"));
            Assert.Equal(new[] { "b.mp4" }, Saved(tv, "Delta"));
            Assert.Equal("Delta", editor.nameLabel.text);

            // Deleting needs the confirm click; then the file and the name are gone and the page
            // returns to the overlay.
            tv.Run("click Delete Channel", "click Confirm Delete");
            Assert.False(File.Exists(channels + "Delta.tv"));
            Assert.False(TV.Channels.NamedChannels.ContainsKey("Delta"));
            Assert.Equal(MenuPage.OVERLAY, Menus.CurrentPage);
        }
    }

    [Fact]
    public void ImportImportDirGetDataAndStripSymbols()
    {
        using (TV tv = new TV())
        {
            // c#.mp4 exists on disk while x#.mp4 does not, so Strip Symbols can be seen renaming
            // one and leaving the other.
            File.Copy(tv.Root + "b.mp4", tv.Root + "c#.mp4");
            PlaylistEditor editor = Open(tv, false, "a.mkv:2023", "x#.mp4:1000");

            tv.Answer(tv.Root + "b.mp4");
            // Import appends the answered file at the end; Import Dir then appends a.mkv, b.mp4
            // and c#.mp4 from the root, even though two of them are already listed.
            tv.Run("click Import");
            Assert.Equal(new[] { "a.mkv", "x#.mp4", "b.mp4" }, Saved(tv));
            tv.Answer(tv.Root);
            tv.Run("click Import Dir");
            Assert.Equal(new[] { "a.mkv", "x#.mp4", "b.mp4", "a.mkv", "b.mp4", "c#.mp4" }, Saved(tv));

            // The # in c#.mp4 becomes Hashtag both on disk and in row 5.
            tv.Run("click Strip Symbols");
            Assert.True(File.Exists(tv.Root + "cHashtag.mp4"));
            Assert.Equal(("x#.mp4", "cHashtag.mp4"), (Rows(editor)[1], Rows(editor)[5])); // a missing file keeps its path

            // The entry is kept so its Length can be polled: up to 50 waits of 0.1 s, about five
            // seconds of run time, until Get Data fills in a positive length.
            PlaylistEntry first = editor.clickyPlaylistEditor.Data[0].Entry;
            tv.Run("click a.mkv", "click Get Data");
            for (int i = 0; i < 50 && first.Length <= 0; i++)
                tv.Run("wait 0.1");
            Assert.InRange(first.Length, 1900, 2200);
        }
    }

    // "To Bottom"/"To Top" keep the order of the rest; a drop moves rows only while Reorder is on.
    [Fact]
    public void ToTopToBottomAndReorderByDragging()
    {
        using (TV tv = new TV())
        {
            // Four entries let two rows move while the order of the others can still be checked.
            File.Copy(tv.Root + "b.mp4", tv.Root + "c.mp4");
            File.Copy(tv.Root + "b.mp4", tv.Root + "d.mp4");
            PlaylistEditor editor = Open(tv, true, "a.mkv:2023", "b.mp4:1000", "c.mp4:1000", "d.mp4:1000");
            string screen = tv.Screen();
            Assert.All(Advanced, b => Assert.Contains("[" + b + "]\n", screen));

            // With b and c selected, To Bottom gives a,d,b,c and To Top, with the same selection,
            // gives b,c,a,d.
            tv.Run("click b.mp4", "click c.mp4", "click To Bottom");
            Assert.Equal(new[] { "a.mkv", "d.mp4", "b.mp4", "c.mp4" }, Rows(editor));
            tv.Run("click To Top");
            Assert.Equal(new[] { "b.mp4", "c.mp4", "a.mkv", "d.mp4" }, Rows(editor));

            // These clicks deselect b and c; without Reorder the drag leaves the order as it was,
            // and once Reorder is on, d dropped on b at index 0 takes index 0.
            tv.Run("click b.mp4", "click c.mp4", "drag d.mp4 b.mp4");
            Assert.Equal(new[] { "b.mp4", "c.mp4", "a.mkv", "d.mp4" }, Rows(editor));
            tv.Run("click Reorder", "drag d.mp4 b.mp4");
            Assert.Equal(new[] { "d.mp4", "b.mp4", "c.mp4", "a.mkv" }, Rows(editor));
            tv.Run("drag b.mp4 a.mkv"); // downwards too, a row takes the place of the one it is dropped on
            Assert.Equal(new[] { "d.mp4", "c.mp4", "b.mp4", "a.mkv" }, Rows(editor));

            // Closing the editor saves even with Autosave off.
            tv.Run("press editChannel");
            Assert.Equal(new[] { "d.mp4", "c.mp4", "b.mp4", "a.mkv" }, Saved(tv));
        }
    }

    [Fact]
    public void FlagButtonsAndChannelTogglesAreSavedOnClose()
    {
        using (TV tv = new TV())
        {
            PlaylistEditor editor = Open(tv, true, "a.mkv:2023", "b.mp4:1000");
            var rows = editor.clickyPlaylistEditor.Data;

            // The second click deselects b after flagging it, so Select Flagged can be seen
            // selecting it alone.
            tv.Run("click b.mp4", "click Flag", "click b.mp4");
            Assert.True(rows[1].Entry.Flagged);
            tv.Run("click Select Flagged");
            Assert.Equal(new[] { false, true }, rows.Select(w => w.Selected));
            // Clicking a adds it to the selection beside b, and Un-Flag clears the flag on every
            // selected row.
            tv.Run("click a.mkv", "click Un-Flag");
            Assert.DoesNotContain(rows, w => w.Entry.Flagged);

            // This click deselects a, leaving b selected, so Flag marks b again, which gives the
            // saved flags false then true; the four channel toggles are saved on close.
            tv.Run("click a.mkv", "click Flag", "click Random", "click Flagged", "click Filler", "click Static", "press editChannel");
            Channel saved = Channels.LoadFromTvFile(tv.Root + "Channels/Alpha.tv");
            Assert.True(saved.Randomized && saved.Flagged && saved.Filler && saved.Static);
            Assert.Equal(new[] { false, true }, saved.playlist.Select(e => e.Flagged));
        }
    }

    [Fact]
    public void PathButtonsReplaceFixTryFixesAndExplorer()
    {
        using (TV tv = new TV())
        {
            File.Copy(tv.Root + "b.mp4", tv.Root + "Channels/v.mp4");
            PlaylistEditor editor = Open(tv, true, "a.mkv:2023", "Channels/v.mp4:1000", "old/b.mp4:1000", "old/c.mp4:1000");
            // Entries are held directly so their Path and PathType can be checked after each
            // button.
            PlaylistEntry a = editor.clickyPlaylistEditor.Data[0].Entry, v = editor.clickyPlaylistEditor.Data[1].Entry;

            // a.mkv stays selected through the next steps: Make Absolute prefixes the root, Make
            // Rooted strips it again, Explorer logs the root without its last slash, and Replace
            // swaps in the answered file and resets Length to -1.
            tv.Run("click a.mkv", "click Make Absolute");
            Assert.Equal((tv.Root + "a.mkv", PathType.ABSOLUTE), (a.Path, a.PathType));
            tv.Run("click Make Rooted");
            Assert.Equal(("a.mkv", PathType.ROOTED), (a.Path, a.PathType));
            tv.Run("click Explorer");
            Assert.True(tv.Logged("Opening " + tv.Root.TrimEnd('/')));
            tv.Answer(tv.Root + "b.mp4");
            tv.Run("click Replace");
            Assert.Equal((tv.Root + "b.mp4", -1L), (a.Path, a.Length));

            // Fix asks for each broken entry; one answer fixes all under old/; then cancel.
            tv.Answer(tv.Root + "b.mp4", "");
            tv.Run("click Fix");
            Assert.Equal(new[] { "b.mp4", "old/c.mp4" }, Rows(editor).Skip(2));
            // Once c.mp4 exists, Try Fixes repairs old/c.mp4 with no answer queued.
            File.Copy(tv.Root + "b.mp4", tv.Root + "c.mp4");
            tv.Run("click Try Fixes");
            Assert.Equal(new[] { "b.mp4", "c.mp4" }, Rows(editor).Skip(2));

            // The first click deselects the replaced entry so only v.mp4 changes; Make Local drops
            // the Channels/ part and sets LOCAL, and PathType Relative then turns it to ROOTED.
            tv.Run("click " + tv.Root + "b.mp4", "click Channels/v.mp4", "click Make Local");
            Assert.Equal(("v.mp4", PathType.LOCAL), (v.Path, v.PathType));
            tv.Run("click PathType Relative");
            Assert.Equal(PathType.ROOTED, v.PathType);
        }
    }

    [Fact]
    public void CodeButtonCyclesTheLevelOnceTheMasterCodeIsUnlocked()
    {
        using (TV tv = new TV())
        {
            PlaylistEditor editor = Open(tv, false, "a.mkv:2023");
            // The code button is hidden until the master code is typed; the keys close the editor,
            // type the code and reopen it.
            Assert.DoesNotContain("[NO CODE]", tv.Screen());
            tv.Run("press editChannel", "press scramble", "press 1", "press 3", "press 3", "press 7", "press enter", "press editChannel");

            // Each click moves the level on, 0 to 1 to -1 and back to 0, with the button showing
            // the current level's name; closing saves 0.
            tv.Run("click NO CODE");
            Assert.Equal(1, editor.channel.ScrambleCodeLevel);
            tv.Run("click X1234");
            Assert.Equal(-1, editor.channel.ScrambleCodeLevel);
            tv.Run("click X1337", "press editChannel");
            Assert.Equal(0, Channels.LoadFromTvFile(tv.Root + "Channels/Alpha.tv").ScrambleCodeLevel);
        }
    }

    [Fact]
    public void AdvancedButtonsRemoveDupesClearDataQuickUpdateAndScrollBottom()
    {
        using (TV tv = new TV())
        {
            // Twenty-five copies of one entry give duplicates and enough rows to scroll.
            PlaylistEditor editor = Open(tv, true, Enumerable.Repeat("a.mkv:2023", 25).ToArray());
            ClickyPlaylistEditor list = editor.clickyPlaylistEditor;

            // Scroll Bottom stops at 5, and the clicked a.mkv is checked as row 5.
            tv.Run("click Scroll Bottom");
            Assert.Equal(5, list.ScrollPosition);
            tv.Run("click a.mkv", "click Clear Data");
            Assert.Equal(-1, list.Data[5].Entry.Length);
            // Remove Dupes leaves one row; Quick Update is then expected to add b.mp4 after it.
            tv.Run("click Remove Dupes");
            Assert.Single(list.Data);
            tv.Run("click Quick Update");
            Assert.Equal(new[] { "a.mkv", "b.mp4" }, Rows(editor));
        }
    }
}
