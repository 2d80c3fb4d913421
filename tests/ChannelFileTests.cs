/*
 * Exercises the channel file keys on a running TV by answering each file dialog in advance with
 * Answer and then reading the results back from disk or from the tuner. Most tests start from
 * Alpha, which builds a TV with one channel at number 1 and tunes to it. Tasks that run over time,
 * such as measuring lengths and exporting, are polled with short waits up to a 5 s limit.
 */
using System.IO;
using System.Linq;
using Xunit;

// The channel file keys (new, open, save, import, lengths, scan, open outside, export).
public class ChannelFileTests
{
    /// <summary>
    /// Returns a started TV that is tuned to channel 1; the caller owns it and must dispose it.
    /// With no arguments it uses a single measured entry.
    /// </summary>
    static TV Alpha(params string[] entries)
    {
        TV tv = new TV();
        tv.Channel("Alpha", 1, entries.Length > 0 ? entries : new[] { "a.mkv:2023" });
        tv.Start();
        tv.Run("press 1", "press enter");
        return tv;
    }

    [Fact]
    public void NewChannelTakesTheNextSafeNumberAndOpenChannelTunesAFile()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Zero", 0, "b.mp4:1000");
            tv.Channel("Alpha", 1, "a.mkv:2023");
            tv.Start();
            tv.Answer(tv.Root + "Channels/Gamma.tv");
            // Numbers 0 and 1 are taken, so the new channel is expected to get 2 and to be tuned
            // at once.
            tv.Run("press newChannel");
            Assert.Equal("Gamma", TV.Tuner.currentChannel.Name);
            Assert.Equal(2, TV.Tuner.currentChannelNumber);
            Assert.Equal(2, Channels.LoadFromTvFile(tv.Root + "Channels/Gamma.tv").Number);

            tv.Answer(tv.Root + "Channels/Alpha.tv");
            tv.Run("press openChannel");
            Assert.Equal("Alpha", TV.Tuner.currentChannel.Name);
        }
    }

    [Fact]
    public void SaveAsCopiesToTheChosenFileAndSaveWritesThere()
    {
        using (TV tv = Alpha())
        {
            string copy = tv.Root + "Channels/Renamed.tv";
            tv.Answer(copy);
            tv.Run("press saveAs");
            Channel channel = TV.Tuner.currentChannel;
            // Save as renames the channel after the new file name and moves it to that file, while
            // the old file stays on disk.
            Assert.Equal(("Renamed", copy), (channel.Name, channel.WindowsPath));
            Assert.True(File.Exists(tv.Root + "Channels/Alpha.tv"));

            channel.Flagged = true;
            // After Save as, a plain save writes to the new file.
            tv.Run("press save");
            Assert.True(Channels.LoadFromTvFile(copy).Flagged);
        }
    }

    [Fact]
    public void ImportVideosAndDirectoryAppendRootedUnmeasuredEntries()
    {
        using (TV tv = Alpha())
        {
            // Several chosen videos come in one answer, separated by '|', and are appended in that
            // order.
            tv.Answer(tv.Root + "b.mp4|" + tv.Root + "a.mkv");
            tv.Run("press importVideos");
            string show = tv.Root + "show/";
            Directory.CreateDirectory(show);
            foreach (string file in new[] { "ep10.mkv", "ep2.mp4", "ep1.mkv", "notes.txt" })
                File.WriteAllText(show + file, "");
            tv.Answer(show);
            tv.Run("press importDirectory");

            var saved = Channels.LoadFromTvFile(tv.Root + "Channels/Alpha.tv").playlist;
            // The directory import keeps only video files, sorts them by the numbers in their
            // names (1, 2, 10 rather than 1, 10, 2) and adds them after the earlier entries.
            Assert.Equal(new[] { "a.mkv", "b.mp4", "a.mkv", "show/ep1.mkv", "show/ep2.mp4", "show/ep10.mkv" }, saved.Select(e => e.Path));
            Assert.All(saved, e => Assert.Equal(PathType.ROOTED, e.PathType));
            // Imported entries have length -1, which means not yet measured; only the original
            // entry keeps 2023.
            Assert.Equal(new long[] { 2023, -1, -1, -1, -1, -1 }, saved.Select(e => e.Length));
        }
    }

    [Fact]
    public void GetDataMeasuresTheLengths()
    {
        using (TV tv = Alpha("a.mkv:-1", "b.mp4:-1"))
        {
            tv.Run("press getData");
            var playlist = TV.Tuner.currentChannel.playlist;
            // Measuring runs in the background, so the loop waits in 0.1 s steps, at most 50
            // times, until no length is zero or negative.
            for (int i = 0; i < 50 && playlist.Any(e => e.Length <= 0); i++)
                tv.Run("wait 0.1");
            var lengths = playlist.Select(e => e.Length).ToArray();
            Assert.InRange(lengths[0], 1900, 2150);
            Assert.InRange(lengths[1], 900, 1100);
        }
    }

    [Fact]
    public void ScanChannelsFindsANewFile()
    {
        using (TV tv = Alpha())
        {
            tv.Channel("Beta", 2, "b.mp4:1000");
            // Beta's file is written after startup, so it can only be found by the scan.
            tv.Run("press scanChannels");
            Assert.Equal("Beta", TV.Channels.NumberedChannels[2].Name);
        }
    }

    [Fact]
    public void ExplorerAndVlcOpenTheFolderAndTheVideo()
    {
        using (TV tv = Alpha())
        {
            tv.Run("press explorer", "press vlc");
            // The folder is logged without its trailing slash.
            Assert.True(tv.Logged("Opening " + tv.Root.TrimEnd('/')));
            Assert.True(tv.Logged("Opening " + tv.Root + "a.mkv"));
        }
    }

    [Fact]
    public void ExportChannelCopiesTheVideosAndWritesARootedChannel()
    {
        using (TV tv = Alpha("a.mkv:2023", "b.mp4:1000"))
        {
            string export = tv.Folder + "/export";
            tv.Answer(export);
            tv.Run("press exportChannel");
            for (int i = 0; i < 50 && !tv.Logged("Finished Export!"); i++)
                tv.Run("wait 0.1");

            // Copies are named after the channel plus the entry's position, keep the source
            // extension and match the source size.
            Assert.Equal(new FileInfo(tv.Root + "a.mkv").Length, new FileInfo(export + "/Alpha/Alpha 1.mkv").Length);
            Assert.True(File.Exists(export + "/Alpha/Alpha 2.mp4"));
            Channel exported = Channels.LoadFromTvFile(export + "/Channels/Alpha.tv");
            Assert.Equal(new[] { "Alpha/Alpha 1.mkv", "Alpha/Alpha 2.mp4" }, exported.playlist.Select(e => e.Path));
            Assert.All(exported.playlist, e => Assert.Equal(PathType.ROOTED, e.PathType));

            // A different file already holds a name: it stays, and the entry keeps the original video.
            File.WriteAllText(export + "/Alpha/Alpha 2.mp4", "other");
            tv.Answer(export);
            tv.Run("press exportChannel");
            // The second export is finished when its own "Finished Export!" line appears, so the
            // loop waits for two of them.
            for (int i = 0; i < 50 && tv.Log.Count(l => l.Contains("Finished Export!")) < 2; i++)
                tv.Run("wait 0.1");
            Assert.Equal("other", File.ReadAllText(export + "/Alpha/Alpha 2.mp4"));
            // When the target name is taken by a different file, that file is not overwritten and
            // the entry falls back to the original video's full path.
            Assert.Equal(tv.Root + "b.mp4", Channels.LoadFromTvFile(export + "/Channels/Alpha.tv").playlist[1].Path);
        }
    }
}
