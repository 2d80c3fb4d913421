/*
 * Checks the rules under channel numbering, InputLine codes, scramble code levels, time formats,
 * menu closing and channel folder scanning, mostly by calling Channels, ScrambleCodes and
 * FormatTimespan directly rather than through clicks. Numbers renders the NumberedChannels list as
 * names joined by commas with - for an empty slot, so one string shows every number at once.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The rules the jobs rest on: safe numbers, reordering, InputLine's code kinds, code levels, time formats, menus, channel folders.
public class RulesTests
{
    static string Numbers() => string.Join(",", TV.Channels.NumberedChannels.Select(c => c == null ? "-" : c.Name));

    [Fact]
    public void ScannedClashMovesTheNewChannelAndSafeNumbersAreTheLowestFree()
    {
        using (TV tv = new TV())
        {
            tv.Channel("A", 0, "b.mp4:1000");
            tv.Channel("B", 1, "b.mp4:1000");
            tv.Channel("D", 3, "b.mp4:1000");
            tv.Start();
            Channels channels = TV.Channels;
            // E is written after Start with the taken number 1 and then scanned; it moves to 2,
            // the lowest free number, and its file is rewritten with it.
            string e = tv.Channel("E", 1, "b.mp4:1000");
            channels.ScanOneChannel(e);
            Assert.Equal("A,B,E,D", Numbers());
            Assert.Equal(2, Channels.LoadFromTvFile(e).Number);

            // Asking for a number grows NumberedChannels to hold it without filling it: 4 gives
            // count 5, 9 gives count 10, and 4 is still free when -3 is asked for.
            Assert.Equal(4, channels.GetSafeChannelNumber());
            Assert.Equal(5, channels.NumberedChannels.Count);
            Assert.Equal(9, channels.GetSafeChannelNumber(9));
            Assert.Equal(10, channels.NumberedChannels.Count);
            Assert.Equal(4, channels.GetSafeChannelNumber(-3));
        }
    }

    [Fact]
    public void PushingDisplacesTheOccupantsAndSeedingFillsTheLowestHoles()
    {
        using (TV tv = new TV())
        {
            foreach (string name in new[] { "A", "B", "C", "D" })
                tv.Channel(name, name[0] - 'A', "b.mp4:1000");
            tv.Channel("E", -1, "b.mp4:1000");
            tv.Start();
            Channels channels = TV.Channels;
            Channel Named(string name) => channels.NamedChannels[name];

            // Pushing D and A onto 1 puts them at 1 and 2, moves B and C up to 3 and 4 and frees
            // 0; seeding C and B from 0 then fills the lowest holes, C at 0 and B at 3, leaving 4
            // empty.
            channels.ReorderByPushing(new List<Channel> { Named("D"), Named("A") }, 1);
            Assert.Equal("-,D,A,B,C", Numbers());
            channels.ReorderBySeeding(new List<Channel> { Named("C"), Named("B") }, 0);
            Assert.Equal("C,D,A,B,-", Numbers());
            // Every numbered channel's file must hold the same number as the list.
            foreach (Channel c in channels.NumberedChannels.Where(c => c != null))
                Assert.Equal(c.Number, Channels.LoadFromTvFile(c.WindowsPath).Number);

            channels.UnlistChannels(new List<Channel> { Named("E") }); // already unlisted, number -1
            Assert.Equal("C,D,A,B,-", Numbers());
        }
    }

    [Fact]
    public void InputLineCodeKinds()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 0, "b.mp4:1000");
            string secret = tv.Channel("Secret", 1, "a.mkv:2023");
            // Secret is given code level 1 by splicing the key into its JSON.
            File.WriteAllText(secret, File.ReadAllText(secret).Replace("{\"Number\"", "{\"ScrambleCodeLevel\":1,\"Number\""));
            tv.Start();

            // The newline submits 1, so the channel becomes 1 but plays as Static while its code
            // is locked.
            tv.Keys("^1\n"); // an arrow without X is ignored
            Assert.Equal(1, TV.Tuner.currentChannelNumber);
            Assert.Equal("Static", tv.Playing());
            tv.Keys("X1234X"); // a late X submits
            Assert.Equal("Secret", tv.Playing());
            // XX afterwards is expected to show Static again.
            tv.Keys("XX");
            Assert.Equal("Static", tv.Playing());

            // With arrows no longer needing X, >0 is taken as a speed dial code and leaves the
            // channel number unchanged.
            TV.Find<InputLine>().RequireXForArrows = false;
            tv.Keys(">0\n");
            Assert.True(tv.Logged("Speed Dial Code: >0"));
            Assert.Equal(1, TV.Tuner.currentChannelNumber);
        }
    }

    [Fact]
    public void ScrambleCodeLevelsAndTheirNames()
    {
        using (TV tv = new TV())
        {
            tv.Start();
            // Before any code is entered, levels 0 and 2 pass and -1 and 1 fail.
            Assert.False(ScrambleCodes.TestCodeLevel(-1));
            Assert.True(ScrambleCodes.TestCodeLevel(0));
            Assert.False(ScrambleCodes.TestCodeLevel(1));
            Assert.True(ScrambleCodes.TestCodeLevel(2));
            Assert.Equal(new[] { "MASTER", "NO CODE", "CODE 1", "BAD CODE 2" }, new[] { -1, 0, 1, 2 }.Select(l => ScrambleCodes.GetCodeLevelName(l)));

            // Entering X1234 unlocks level 1 only; the level's name becomes the code unless the
            // second argument asks for the plain name.
            ScrambleCodes.UnscrambleCode("X1234");
            Assert.True(ScrambleCodes.TestCodeLevel(1));
            Assert.False(ScrambleCodes.TestCodeLevel(-1));
            Assert.Equal("X1234", ScrambleCodes.GetCodeLevelName(1));
            Assert.Equal("CODE 1", ScrambleCodes.GetCodeLevelName(1, true));
        }
    }

    [Fact]
    public void TimespanFormats()
    {
        // t is 93,723,456 ms: 26 hours give 1d 02 or h 26, there are 1562 whole minutes and 93723
        // whole seconds with fractions .4, 45 and 456, fff alone gives every millisecond, and the
        // unknown ? shows as X.
        long t = ((26 * 60 + 2) * 60 + 3) * 1000 + 456; // 1 day 2:02:03.456
        Assert.Equal("1d 02:02:03", FormatTimespan.CustomFormat(t, "d'd 'hh\\:mm\\:ss"));
        Assert.Equal("26:02", FormatTimespan.CustomFormat(t, "h\\:mm"));
        Assert.Equal("1562m", FormatTimespan.CustomFormat(t, "m'm'"));
        Assert.Equal("93723.4|45|456", FormatTimespan.CustomFormat(t, "s\\.f\\|ff\\|fff"));
        Assert.Equal("93723456", FormatTimespan.CustomFormat(t, "fff"));
        Assert.Equal("93723X", FormatTimespan.CustomFormat(t, "s?"));
    }

    [Fact]
    public void MainMenuClosesOtherPagesUnlessTurnedOff()
    {
        using (TV tv = new TV())
        {
            tv.Start();
            Menus menus = TV.Find<Menus>();
            // By default opening the main menu from the numbers page lands on the overlay; with
            // the switch off it stays on MAIN and the numbers editor is hidden.
            tv.Run("press editNumbers", "press menu");
            Assert.Equal(MenuPage.OVERLAY, menus.currentPage);
            menus.mainMenuClosesOtherMenus = false;
            tv.Run("press editNumbers", "press menu");
            Assert.Equal(MenuPage.MAIN, menus.currentPage);
            Assert.False(menus.numbersEditor.activeSelf);
        }
    }

    [Fact]
    public void RootedAndDeepTogglesMakeTheScanFindADeepChannel()
    {
        using (TV tv = new TV())
        {
            Directory.CreateDirectory(tv.Root + "Channels/Sub");
            // Deep.tv sits one folder below Channels/, so the first scan does not find it.
            File.Move(tv.Channel("Deep", 0, "b.mp4:1000"), tv.Root + "Channels/Sub/Deep.tv");
            tv.Prefs("\"ChannelFolders\": [\"Channels/\"]");
            tv.Start();
            Assert.False(TV.Channels.NamedChannels.ContainsKey("Deep"));

            tv.Run("press editPreferences", "click Channels", "click Absolute", "click Shallow", "press editPreferences");
            Assert.Equal(new[] { "?/Channels/*" }, Paths.ChannelFolders);
            tv.Run("send Channels ScanForChannels");
            Assert.True(TV.Channels.NamedChannels.ContainsKey("Deep"));
        }
    }
}
