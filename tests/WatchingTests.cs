/*
 * Each test writes channel .tv files and Settings.cf through the TV fixture, then starts the
 * player and drives it with key presses and commands. It then checks the tuner, the screen text,
 * the log, and the files read back through Channels.LoadFromTvFile. Set and Live edit a .tv file
 * before Start reads it: Live places the channel partway through its loop, and Set adds any other
 * members.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Watching: keys pressed on the overlay, checked in the tuner, the .tv files and Settings.cf.
public class WatchingTests
{
    /// <summary>
    /// Cuts off the closing brace that TV.Channel writes last and appends the members plus a new
    /// brace. For TimeCreated the new member comes after the 0 already written, so the test relies
    /// on the later member being the one that is read.
    /// </summary>
    static void Set(string tvFile, string json)
    {
        string text = File.ReadAllText(tvFile);
        File.WriteAllText(tvFile, text.Substring(0, text.Length - 1) + "," + json + "}");
    }

    // The channel's loop started ms ago.
    static void Live(string tvFile, long ms)
    {
        // For example, ms = 700 gives TimeCreated = Now - 700, so the channel is 700 ms into its
        // first entry.
        Set(tvFile, "\"TimeCreated\":" + (Channel.Now - ms));
    }

    [Fact]
    public void StartScansRootsRenumbersClashAndTunesSavedNumberLive()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 1, "b.mp4:1000");
            // Beta is also number 1, in a subfolder, so Start must find the number clash. Top is
            // moved out of Channels to the root folder itself, after Live edits it at its old
            // path.
            Directory.CreateDirectory(tv.Root + "Channels/Sub");
            File.Move(tv.Channel("Beta", 1, "b.mp4:1000"), tv.Root + "Channels/Sub/Beta.tv");
            string top = tv.Channel("Top", 3, "a.mkv:2023");
            tv.Prefs("\"CurrentChannelNumber\": 3");
            Live(top, 700);
            File.Move(top, tv.Root + "Top.tv");
            tv.Start();
            // Waits at most 20 × 0.05 s = 1 s for the player to report a time.
            for (int i = 0; i < 20 && TV.Tuner.player.GetTime() <= 0; i++)
                tv.Run("wait 0.05"); // VLC's time reads 0 for ~300 ms, then moves in steps

            Channel playing = TV.Tuner.currentChannel;
            Assert.Equal("Top", playing.Name);
            long offset;
            // FindEntry gives the offset into the entry that is live now; the player may trail it
            // by up to 500 ms or lead it by up to 100 ms.
            playing.FindEntry(Channel.Now, out offset);
            Assert.InRange(TV.Tuner.player.GetTime(), offset - 500, offset + 100);

            // Either Alpha or Beta may be the one renumbered, so the names are sorted before
            // comparing. The renumbered channel is saved with number 0.
            Channel moved = TV.Channels.NumberedChannels[0];
            Assert.Equal(new[] { "Alpha", "Beta" }, new[] { moved.Name, TV.Channels.NumberedChannels[1].Name }.OrderBy(n => n));
            Assert.Equal(0, Channels.LoadFromTvFile(moved.WindowsPath).Number);

            // No channel has number 5, so tuning it falls back to the static channel.
            tv.Keys("5\n");
            Assert.True(TV.Tuner.currentChannel.Static);
        }
    }

    [Fact]
    public void DigitsTuneAfterAPause() // digits then enter: PlayerTests
    {
        using (TV tv = new TV())
        {
            tv.Channel("Beta", 12, "b.mp4:1000");
            tv.Start();

            // No enter is pressed: the digits submit on their own after a pause.
            tv.Keys("12");
            tv.Run("wait 1.7"); // the submit at 1.1 s of game time, which may lag behind under load
            Assert.Equal("Beta", TV.Tuner.currentChannel.Name);
            // The name and the number each stand on a line of their own.
            string[] screen = tv.Screen().Split('\n');
            Assert.Contains("Beta", screen);
            Assert.Contains("12", screen);
        }
    }

    [Fact]
    public void ScrambleCodesUnlockLockAndMasterCodeShowsCodeEditors()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 1, "b.mp4:1000");
            Set(tv.Channel("Secret", 2, "a.mkv:2023"), "\"ScrambleCodeLevel\":1");
            tv.Start();

            // Channel 2 is scrambled, so tuning it plays static and the guide hides its name.
            tv.Keys("2\n");
            tv.Run("press guide");
            string guide = tv.Screen();
            Assert.Contains("02 ??????", guide);
            Assert.DoesNotContain("Secret", guide);
            Assert.Equal("Static", tv.Playing());

            // The second guide press closes the guide. A code that doesn't match leaves static
            // playing, 1234 tunes Secret, and an empty code locks it again.
            tv.Run("press guide");
            tv.Keys("X9999\n");
            Assert.Equal("Static", tv.Playing());
            tv.Keys("X1234\n");
            Assert.Equal("Secret", tv.Playing());
            tv.Keys("X\n");
            Assert.Equal("Static", tv.Playing());

            // The first press opens the preferences without [Codes] and the second closes them;
            // after code 1337 they open with the code editors.
            tv.Run("press editPreferences");
            Assert.DoesNotContain("[Codes]", tv.Screen());
            tv.Run("press editPreferences");
            tv.Keys("X1337\n");
            tv.Run("press editPreferences");
            Assert.Contains("[Codes]", tv.Screen());
            tv.Run("press editChannel");
            Assert.NotNull(TV.Find<ScrambleCodesButton>());
        }
    }

    [Fact]
    public void ArrowCheatCodeFlipsAdvancedMenus()
    {
        using (TV tv = new TV())
        {
            tv.Start();
            // X, then up up down down left right left right, then enter toggles AdvancedMenus and
            // saves it in Settings.cf.
            tv.Keys("X^^vv<><>\n");
            Assert.Contains("\"AdvancedMenus\": true", tv.SettingsFile);
        }
    }

    [Fact]
    public void TunerPlaysOnWhenAVideoEnds()
    {
        using (TV tv = new TV())
        {
            // Two 1000 ms entries, so 1.5 s runs past the end of the first video and the tuner
            // plays the channel again.
            tv.Channel("Blanks", 0, "b.mp4:1000", "b.mp4:1000");
            tv.Start();
            tv.Run("wait 1.5");
            Assert.True(tv.Logged("OnVideoEnded"));
            Assert.True(tv.Log.Count(line => line == "PlayChannel: Blanks") >= 2);
        }
    }

    [Fact]
    public void VolumeMuteAndChannelVolumeAreKeptAcrossStarts()
    {
        using (TV tv = new TV())
        {
            string alpha = tv.Channel("Alpha", 0, "a.mkv:2023");
            tv.Start();
            // Volume starts at 100, so +5 saves 105. While bodgeVolume is held the axis changes
            // the channel instead: -10 leaves Alpha at 90 and the global volume at 105.
            tv.Run("axis volume 5", "press mute");
            Host.Hold("bodgeVolume");
            tv.Run("axis volume -10");
            Host.Release("bodgeVolume");

            Assert.Contains("\"Volume\": 105.0", tv.SettingsFile);
            Assert.Contains("\"Mute\": true", tv.SettingsFile);
            Assert.Equal(90f, Channels.LoadFromTvFile(alpha).VolumePercent);

            // Rebuilds the scene from the saved files, so mute and the volume over 100 must come
            // back from Settings.cf.
            Host.Reset();
            tv.Start();
            string screen = tv.Screen();
            Assert.Contains("MUTE", screen);
            Assert.Contains(":::::|", screen); // volume bar over 100
        }
    }

    [Fact]
    public void PictureKeysAreSavedAndKeptPerChannel()
    {
        using (TV tv = new TV())
        {
            string alpha = tv.Channel("Alpha", 0, "a.mkv:2023");
            tv.Channel("Beta", 1, "a.mkv:2023");
            tv.Start();

            // Each picture key writes Alpha.tv at once. Tuning Beta and then Alpha changes the
            // global Fit value each time, so the fit mode follows the channel.
            tv.Run("press aspect", "press crop", "press fit");
            Channel saved = Channels.LoadFromTvFile(alpha);
            Assert.Equal(new Vector2(4, 3), saved.AspectRatio);
            Assert.Equal(FitMode.STRETCH, saved.FitMode);

            tv.Keys("1\n");
            Assert.Equal(2f, Shader.GetGlobalFloat("Fit"));
            tv.Keys("0\n");
            Assert.Equal(4f, Shader.GetGlobalFloat("Fit"));

            tv.Run("press freeAspect");
            Assert.Equal(Vector2.zero, Channels.LoadFromTvFile(alpha).AspectRatio);

            tv.Run("press letterbox");
            Assert.Contains("Letterbox", tv.Screen());
            Assert.Equal(FitMode.LETTERBOX, Channels.LoadFromTvFile(alpha).FitMode);
        }
    }

    [Fact]
    public void TrackKeysNameVlcTracksAndSaveThemOnTheChannel()
    {
        using (TV tv = new TV())
        {
            string alpha = tv.Channel("Alpha", 0, "a.mkv:2023");
            // The loop starts now, so a.mkv plays from its start; the 0.4 s wait lets the player
            // load the file's tracks before the keys cycle them.
            Live(alpha, 0);
            tv.Start();
            tv.Run("wait 0.4", "press subtitles");
            Assert.Contains("English Subtitles - [English]", tv.Screen());
            tv.Run("press audioTrack");
            Assert.Contains("Commentary - [English]", tv.Screen());

            Channel saved = Channels.LoadFromTvFile(alpha);
            // One subtitle press selects track 1 and one audio press selects track 2, and both are
            // saved on the channel.
            Assert.Equal((1, 2), (saved.SubtitleTrack, saved.AudioTrack));
        }
    }

    [Fact]
    public void FlagKeysSaveChannelAndVideoFlags()
    {
        using (TV tv = new TV())
        {
            string alpha = tv.Channel("Alpha", 0, "a.mkv:2023", "b.mp4:1000");
            tv.Start();
            // flag marks the channel, while flagFile marks only the entry that is playing, so
            // exactly one playlist entry is flagged.
            tv.Run("press flag", "press flagFile");
            Assert.Contains("FLAGGED FILE", tv.Screen());

            Channel saved = Channels.LoadFromTvFile(alpha);
            Assert.True(saved.Flagged);
            Assert.Single(saved.playlist, entry => entry.Flagged);
        }
    }
}
