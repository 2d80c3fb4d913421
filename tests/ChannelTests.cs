/*
 * Tests Channel and PlaylistEntry directly: the time-based playback position, path type
 * conversion, path repair, error and warning checks, and saving and reloading .tv files. The
 * position tests build channels in memory with Make and need no TV. The path, check and file tests
 * need a TV for its root folder and channel files.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The data model: live position, path types, PathFix, checks, the .tv round trip.
public class ChannelTests
{
    /// <summary>
    /// Builds a channel created at the given Unix millisecond time, with one entry per length;
    /// every entry shares the dummy path "x".
    /// </summary>
    static Channel Make(long created, params long[] lengths)
    {
        Channel channel = new Channel { Name = "Shows", TimeCreated = created };
        channel.playlist.AddRange(lengths.Select(length => new PlaylistEntry { Path = "x", Length = length }));
        return channel;
    }

    /// <summary>
    /// Wraps FindEntry into an (entry index, offset in ms) pair.
    /// </summary>
    static (int, long) At(Channel channel, long unixMs)
    {
        long offset;
        int index = channel.FindEntry(unixMs, out offset);
        return (index, offset);
    }

    /// <summary>
    /// Samples the middle of each 10 ms entry in the 50 ms loop numbered loop, for example loop 1
    /// gives the times 55, 65, 75, 85 and 95, and lists which entry plays at each time.
    /// </summary>
    static string Order(Channel channel, int loop)
    {
        return string.Join(",", Enumerable.Range(0, 5).Select(i => At(channel, loop * 50 + i * 10 + 5).Item1));
    }

    [Fact]
    public void CurrentEntryAndOffsetForATime()
    {
        Channel channel = Make(1000, 100, 0, 200);
        // The loop is 300 ms long (100 + 0 + 200); at 1050 the time since creation is 50, which
        // falls inside entry 0.
        Assert.Equal((0, 50L), At(channel, 1050));
        Assert.Equal((2, 50L), At(channel, 1150)); // the zero-length entry takes no time
        // 1320 is 320 ms after creation; 320 mod 300 = 20, so entry 0 plays again.
        Assert.Equal((0, 20L), At(channel, 1320));
        // A time before creation wraps backwards: -10 becomes 290 in the loop, and 290 - 100 = 190
        // into entry 2.
        Assert.Equal((2, 190L), At(channel, 990));
        Assert.Equal(20, channel.GetTimeWithinLoop(1320));
        // When every length is zero there is no loop, and the result is index -1 with offset 0.
        Assert.Equal((-1, 0L), At(Make(0, 0), 5));

        Channel shuffled = Make(0, 10, 10, 10, 10, 10), again = Make(0, 10, 10, 10, 10, 10);
        shuffled.Randomized = again.Randomized = true;
        string[] orders = Enumerable.Range(0, 8).Select(loop => Order(shuffled, loop)).ToArray();
        // Each shuffled loop must play every entry exactly once.
        Assert.All(orders, order => Assert.Equal("0,1,2,3,4", string.Join(",", order.Split(',').OrderBy(i => i))));
        Assert.True(orders.Distinct().Count() > 1);
        // Two channels with the same creation time and lengths must shuffle in the same way, so
        // the order depends only on that data.
        Assert.Equal(orders, Enumerable.Range(0, 8).Select(loop => Order(again, loop)));
    }

    [Fact]
    public void PathTypesResolveAndConvert()
    {
        using (TV tv = new TV())
        {
            tv.Start();
            string video = tv.Root + "Channels/c.mp4";
            File.Copy(tv.Root + "b.mp4", video);
            // Roots are searched in order, so a rooted path must skip a root that does not hold
            // the file.
            Paths.Roots.Insert(0, tv.Folder + "/empty/"); // a first root without the file
            Channel channel = new Channel { WindowsPath = tv.Root + "Channels/X.tv" };
            PlaylistEntry entry = new PlaylistEntry { Path = "Channels/c.mp4", PathType = PathType.ROOTED, channel = channel };
            Assert.Equal(video, entry.WindowsPath);

            entry.MakePathLocal(channel);
            // A local path is relative to the folder of the channel's .tv file, so only the file
            // name remains.
            Assert.Equal((PathType.LOCAL, "c.mp4", video), (entry.PathType, entry.Path, entry.WindowsPath));
            entry.MakePathAbsolute();
            Assert.Equal((PathType.ABSOLUTE, video), (entry.PathType, entry.Path));
            entry.MakePathRooted();
            Assert.Equal((PathType.ROOTED, "Channels/c.mp4"), (entry.PathType, entry.Path));

            string elsewhere = tv.Settings + "Static/Static.mp4";
            PlaylistEntry outside = new PlaylistEntry { Path = elsewhere };
            outside.MakePathRooted();
            outside.MakePathLocal(channel);
            // A file under no root and outside the channel folder cannot be made rooted or local,
            // so it stays absolute.
            Assert.Equal((PathType.ABSOLUTE, elsewhere), (outside.PathType, outside.Path));
        }
    }

    [Fact]
    public void PathFixRepairsBrokenEntriesUnderTheOldFolder()
    {
        using (TV tv = new TV())
        {
            Channel channel = new Channel();
            foreach (string path in new[] { "/gone/shows/a.mkv", "/gone/shows/b.mp4", "/gone/other/a.mkv" })
                channel.playlist.Add(new PlaylistEntry { Path = path, Length = 1 });

            PathFix fix = new PathFix("/gone/shows/a.mkv", tv.Root + "a.mkv");
            // The fix maps one old file to its new place; other entries from the same old folder
            // are moved with it, and entries from other folders are left alone.
            channel.ApplyPathFix(fix);

            Assert.Equal(new[] { tv.Root + "a.mkv", tv.Root + "b.mp4", "/gone/other/a.mkv" }, channel.playlist.Select(e => e.WindowsPath));
            Assert.Contains(fix, PathFix.RecentFixes);
        }
    }

    [Fact]
    public void ChecksFindErrorsAndWarnings()
    {
        using (TV tv = new TV())
        {
            tv.Start();
            System.Func<string, string[], Channel> load = (name, entries) => Channels.LoadFromTvFile(tv.Channel(name, 9, entries));
            // 90,000,000 ms is 25 hours, long enough to give no warning.
            string day = "a.mkv:90000000";

            Channel good = load("Good", new[] { day });
            Assert.False(good.HasAnyError() || good.HasAnyWarning());

            Assert.True(load("Empty", new string[0]).HasAnyError());
            Assert.True(load("Missing", new[] { "gone.mkv:90000000" }).HasAnyError());
            Assert.True(tv.Logged("Missing"));
            // A single unmeasured length (-1) makes the channel an error even when the other
            // entries are fine.
            Assert.True(load("Unmeasured", new[] { "a.mkv:-1", day }).HasAnyError());

            Assert.True(load("Short", new[] { "a.mkv:2023" }).HasAnyWarning());
            // The same video appearing twice is a warning, not an error.
            Assert.True(load("Twice", new[] { day, "a.mkv:1" }).HasAnyWarning());
            // Making a path absolute on a channel that had no problems is enough to raise a
            // warning.
            good.playlist[0].MakePathAbsolute();
            Assert.True(good.HasAnyWarning());
            Channel flagged = load("Flagged", new[] { day });
            flagged.Flagged = true;
            Assert.True(flagged.HasAnyWarning());
        }
    }

    [Fact]
    public void SavedChannelReloadsThroughLoadFromTvFile()
    {
        using (TV tv = new TV())
        {
            string path = tv.Channel("Keep", 4, "a.mkv:2023", "b.mp4:1000");
            Channel channel = Channels.LoadFromTvFile(path);
            // A channel written by the harness loads with audio track 1, 100 % volume, letterbox
            // fit and no tags.
            Assert.Equal(("Keep", Path.GetFullPath(path), 1, 100f, FitMode.LETTERBOX), (channel.Name, channel.WindowsPath, channel.AudioTrack, channel.VolumePercent, channel.FitMode));
            Assert.Empty(channel.Tags);
            // Each loaded entry must point back to the channel that owns it.
            Assert.All(channel.playlist, entry => Assert.Same(channel, entry.channel));

            channel.Flagged = channel.Randomized = true;
            channel.ScrambleCodeLevel = 2;
            channel.AspectRatio = new Vector2(16, 9);
            channel.SubtitleTrack = 1;
            channel.AudioTrack = 2;
            channel.VolumePercent = 80;
            channel.FitMode = FitMode.CROP;
            channel.Tags.Add("Cartoons");
            channel.playlist[1].Flagged = true;
            channel.Save();
            // The resolved file path is kept in memory only and is not written to the file.
            Assert.DoesNotContain("WindowsPath", File.ReadAllText(path));

            Channel r = Channels.LoadFromTvFile(path);
            Assert.Equal((true, true, 2, new Vector2(16, 9), 1, 2, 80f, FitMode.CROP), (r.Flagged, r.Randomized, r.ScrambleCodeLevel, r.AspectRatio, r.SubtitleTrack, r.AudioTrack, r.VolumePercent, r.FitMode));
            // Tags, number, entry path type, path, length and per-entry flags all survive the save
            // and reload.
            Assert.Equal(("Cartoons", 4, PathType.ROOTED, "b.mp4", 1000L, true), (r.Tags.Single(), r.Number, r.playlist[1].PathType, r.playlist[1].Path, r.playlist[1].Length, r.playlist[1].Flagged));
        }
    }
}
