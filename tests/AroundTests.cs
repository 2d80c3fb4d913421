/*
 * Drives the whole program through the TV test harness, one feature per test, and checks the
 * result in preference files, settings files, logs and on-screen text. Each test creates a TV
 * inside a using block, adds channels and preferences before Start, and then feeds it key presses,
 * clicks, waits and sends through Run. Several tests change static state such as the Screen size,
 * PlayerPrefs, Paths.Roots or Host. The fullscreen test resets the resolution before it ends so
 * that later tests begin from 1280x720.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The window, mouse, on-screen log, debug keys, theme, status.json, channel lists, 3D room and the rest.
public class AroundTests
{
    /// <summary>
    /// Reads the .tv file from disk again, so an assertion sees what a key press wrote and not the
    /// channel object that is still in memory.
    /// </summary>
    static Channel Saved(string tvFile) => Channels.LoadFromTvFile(tvFile);

    [Fact]
    public void FullscreenKeyUsesTheModeAndWindowedTakesTheVideoSize()
    {
        using (TV tv = new TV())
        {
            // The window size is set before Start because the TV reads it while starting; the
            // later resize acts as the user dragging the window.
            Screen.SetResolution(1280, 720, false);
            tv.Channel("Alpha", 0, "a.mkv:2023");
            tv.Prefs("\"fullscreenMode\": 1, \"fullscreenDownscale\": 2");
            tv.Start();
            Screen.SetResolution(800, 600, false); // the user resizes the window
            tv.Run("");
            // Exactly two resize events are expected: one from startup and one from the 800x600
            // resize that the empty Run picks up.
            Assert.Equal(2, tv.Log.Count(l => l == "ResizeEvent"));
            tv.Run("press fullscreen");
            Assert.True(Screen.fullScreen);
            // fullscreenMode 1 with fullscreenDownscale 2 gives half of the 1920 width that mode 0
            // gives later in this test (1920 / 2 = 960).
            Assert.Equal(960, Screen.width);

            tv.Run("press fullscreen");
            Assert.False(Screen.fullScreen);
            // Leaving fullscreen sizes the window to the video width, with a floor of 400 pixels.
            Assert.Equal(Mathf.Max(TV.Tuner.VideoWidth, 400), Screen.width);

            PPrefs.SetInt("fullscreenMode", 2);
            PPrefs.SetInt("fullscreenHeight", 600);
            // PPrefs are changed between presses without a restart, so the fullscreen key reads
            // the mode and height again on each press.
            tv.Run("press fullscreen");
            Assert.Equal((640, 600), (Screen.width, Screen.height));
            PPrefs.SetInt("fullscreenMode", 0);
            // The first press leaves the mode 2 fullscreen and the second enters fullscreen in
            // mode 0.
            tv.Run("press fullscreen", "press fullscreen");
            Assert.Equal((1920, true), (Screen.width, Screen.fullScreen));
            // Screen is shared static state, so the resolution is restored for the tests that
            // follow.
            Screen.SetResolution(1280, 720, false);
        }
    }

    [Fact]
    public void HideMouseTogglesAutoShowAndTheCursorHidesAfterMouseHideTime()
    {
        using (TV tv = new TV())
        {
            tv.Prefs("\"MouseHideTime\": 0.5");
            tv.Start();
            // Each hideMouse press flips MousePointerShowAuto between 0 and 1 and writes it to the
            // settings file straight away.
            tv.Run("press hideMouse");
            Assert.Contains("\"MousePointerShowAuto\": 0", tv.SettingsFile);
            Assert.False(Cursor.visible);
            tv.Run("press hideMouse");
            Assert.Contains("\"MousePointerShowAuto\": 1", tv.SettingsFile);
            Assert.True(Cursor.visible);
            // With auto show back on, 0.8 s exceeds the 0.5 s MouseHideTime, so the cursor hides
            // again.
            tv.Run("wait 0.8");
            Assert.False(Cursor.visible);
        }
    }

    [Fact]
    public void ConsoleKeysShowTheLogAddStackTracesAndOpenLogs()
    {
        using (TV tv = new TV())
        {
            tv.Start();
            DebugConsole console = TV.Find<DebugConsole>();
            Assert.False(console.TextMesh.gameObject.activeSelf);
            tv.Run("press console");
            Assert.True(console.TextMesh.gameObject.activeSelf);
            Assert.Contains("\"ConsoleEnabled\": true", tv.SettingsFile);

            // At ConsoleLevel 1 each Debug.Log line is expected to end with a newline in the
            // console text and to be visible on the rendered screen.
            tv.Run("press consoleLevel");
            Assert.Contains("\"ConsoleLevel\": 1", tv.SettingsFile);
            Debug.Log("traced");
            Assert.Contains("traced\n", console.TextMesh.text);
            Assert.Contains("traced", tv.Screen());
            tv.Run("press viewLogs");
            Assert.True(tv.Logged("Open AppData Logs Folder: "));
        }
    }

    [Fact]
    public void DebugKeysFlipVlcLogsCountScreenshotUpdateWipeOpenAndReset()
    {
        using (TV tv = new TV())
        {
            string alpha = tv.Channel("Alpha", 0, "a.mkv:2023");
            // The channel file is edited as text to add a "News" tag ahead of the Number key, so
            // that Debug9 has a tag to clear.
            File.WriteAllText(alpha, File.ReadAllText(alpha).Replace("{\"Number\"", "{\"Tags\":[\"News\"],\"Number\""));
            // This entry uses an absolute path under the root, while Alpha's entry is relative to
            // the root.
            string abs = tv.Channel("Abs", 1, tv.Root + "b.mp4:1000");
            tv.Prefs("\"autoScreenshotWaitBeforeScreenshot\": 0.1, \"autoScreenshotWaitAfterScreenshot\": 0.1");
            tv.Start();

            tv.Run("press Debug1");
            Assert.Contains("\"LogVlcToConsole\": true", tv.SettingsFile);
            // The count is logged only after a short wait, not within the press.
            tv.Run("press Debug3", "wait 0.2");
            Assert.True(tv.Logged("2 total channels."));
            tv.Run("press Debug6");
            Assert.Equal(PathType.ABSOLUTE, Saved(abs).playlist[0].PathType);
            tv.Run("press Debug9");
            Assert.Empty(Saved(alpha).Tags);
            tv.Run("press Debug10");
            Assert.True(tv.Logged("Opening " + alpha));

            // The screenshot waits are shortened to 0.1 s each in the prefs, and 2.8 s leaves room
            // for the whole capture sequence.
            tv.Run("press Debug4", "wait 2.8");
            Assert.NotEmpty(Directory.GetFiles(tv.Settings + "Screenshots", "Alpha *.png"));

            // Two Debug8 presses leave RootFolders in the settings file and a third press removes
            // it.
            tv.Run("press Debug8", "press Debug8");
            Assert.Contains("RootFolders", tv.SettingsFile);
            tv.Run("press Debug8");
            Assert.DoesNotContain("RootFolders", tv.SettingsFile);
        }
    }

    [Fact]
    public void ThemeKeyReloadsColoursAndUnknownNamesAreMagenta()
    {
        using (TV tv = new TV())
        {
            tv.Start();
            tv.Run("press menu");
            Button build = TV.Find<BuildNumberDisplay>().GetComponent<Button>();
            Assert.NotEqual(Color.cyan, build.colors.normalColor);
            string theme = tv.Settings + "Theme.cf";
            // The regex swaps only the MainMenuStripe4 value in Theme.cf and leaves the other
            // colours as they were.
            File.WriteAllText(theme, Regex.Replace(File.ReadAllText(theme), "\"MainMenuStripe4\": \"#\\w+\"", "\"MainMenuStripe4\": \"#00FFFF\""));
            tv.Run("press theme");
            // The build button's colour changes only after the theme key reloads the file, which
            // is why the earlier assertion checks that it is not cyan yet.
            Assert.Equal(Color.cyan, build.colors.normalColor);

            // An unknown colour name is expected to return magenta and to log the missing name.
            Assert.Equal(Color.magenta, Theme.GetColor("NoSuchColour"));
            Assert.True(tv.Logged("Theme has no color named NoSuchColour"));
        }
    }

    [Fact]
    public void StatusJsonFollowsTheChannelWhenWriteStatusJsonIsOn()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 0, "a.mkv:2023");
            tv.Channel("Beta", 1, "b.mp4:1000");
            tv.Prefs("\"WriteStatusJson\": true");
            tv.Start();
            // status.json is written at startup, and it holds both the playing video and the
            // channel file.
            string status = File.ReadAllText(tv.Settings + "status.json");
            Assert.Contains(tv.Root + "a.mkv", status);
            Assert.Contains(tv.Root + "Channels/Alpha.tv", status);

            // Tuning to channel 1 is expected to rewrite status.json with Beta's video and file.
            tv.Run("press 1", "press enter");
            status = File.ReadAllText(tv.Settings + "status.json");
            Assert.Contains(tv.Root + "b.mp4", status);
            Assert.Contains(tv.Root + "Channels/Beta.tv", status);
        }
    }

    [Fact]
    public void ChannelListsExportImportAndCheck()
    {
        using (TV tv = new TV())
        {
            string alpha = tv.Channel("Alpha", 0, "a.mkv:2023");
            string beta = tv.Channel("Beta", 1, "b.mp4:1000");
            string gamma = tv.Channel("Gamma", 2, "b.mp4:1000");
            tv.Start();
            string list = tv.Folder + "/list.txt";

            // Each file dialog gets its answer through Answer before the send that opens the
            // dialog.
            tv.Answer(list);
            tv.Run("send Channels ExportListFile");
            Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, File.ReadAllLines(list));
            tv.Answer(list);
            tv.Run("send Channels ExportNumberedListFile");
            // The numbered export pads each channel number to three digits, followed by a dot and
            // a space.
            Assert.Equal(new[] { "000. Alpha", "001. Beta", "002. Gamma" }, File.ReadAllLines(list));
            tv.Answer(list);
            tv.Run("send Channels ExportSizes", "wait 0.3");
            string[] sizes = File.ReadAllLines(list);
            Assert.Equal(3, sizes.Length);
            // The sizes export runs over time, hence the wait, and writes one line per channel,
            // with the number first and the quoted name second.
            Assert.StartsWith("2, \"Gamma\", ", sizes[2]);

            File.WriteAllLines(list, new[] { "Alpha", "Nope" });
            tv.Answer(list);
            // The deep test reports in both directions: a line that matches no channel, and a
            // channel that no line names.
            tv.Run("send Channels DeepTestImport", "wait 0.5");
            Assert.True(tv.Logged("Line has no corresponding channel: Nope"));
            Assert.True(tv.Logged("Name has no corresponding line: Beta"));

            File.WriteAllLines(list, new[] { "007. Alpha" });
            tv.Answer(list);
            tv.Run("send Channels ImportNumberedListFile");
            // "007. Alpha" sets Alpha's number to 7, because the numbered import reads the number
            // from the line.
            Assert.Equal(7, Saved(alpha).Number);

            // ImportListFile numbers by line and unlists the rest from 4500.
            File.WriteAllLines(list, new[] { "Gamma", "Alpha" });
            tv.Answer(list);
            tv.Run("send Channels ImportListFile", "wait 0.4");
            Assert.Equal((0, false), (Saved(gamma).Number, Saved(gamma).Unlisted));
            Assert.Equal(1, Saved(alpha).Number);
            Assert.Equal((4500, true), (Saved(beta).Number, Saved(beta).Unlisted));
        }
    }

    [Fact]
    public void RoomAddsItsScreenRendersCamerasToTexturesAndZooms()
    {
        using (TV tv = new TV())
        {
            tv.Prefs("\"Enable3DOverlay\": true, \"Enable3DGui\": true");
            tv.Start();
            FakeTVWorld world = TV.Find<FakeTVWorld>();
            // With the 3D overlay enabled, the room's first screen is expected to be registered
            // among the tuner's screens.
            Assert.Contains(world.Screens[0], TV.Tuner.screens);
            Assert.NotNull(world.GuiCam.GetComponent<Camera>().targetTexture);
            Assert.NotNull(world.OverlayCam.GetComponent<Camera>().targetTexture);

            Camera room = TV.Find<SimpleSmoothMouseLook>().GetComponent<Camera>();
            float fov = room.fieldOfView;
            tv.Run("press cameraZoomIn");
            Assert.True(room.fieldOfView < fov);
            // Holding zoom out for 0.3 s must undo the single zoom-in step and go past the
            // starting field of view.
            tv.Run("hold cameraZoomOut 0.3");
            Assert.True(room.fieldOfView > fov);

            // After Host.Reset and a second Start, exactly one OnCameraSettingsChanged call is
            // expected, so the room from the first run must no longer be listening.
            Host.Reset(); // a restart: only the new room hears the camera settings
            tv.Log.Clear();
            tv.Start();
            Assert.Single(tv.Log, l => l.EndsWith("FakeTVWorld.OnCameraSettingsChanged()"));
        }
    }

    [Fact]
    public void SlideshowSwitchesImages()
    {
        using (TV tv = new TV())
        {
            tv.Start();
            string folder = tv.Folder + "/slides/";
            Directory.CreateDirectory(folder);
            // Two slide files that differ only in the value of w.
            for (int w = 1; w <= 2; w++)
                File.WriteAllBytes(folder + w + ".png", new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, (byte)w, 0, 0, 0, 1 });
            GameObject slides = new GameObject("Slides");
            MeshRenderer renderer = slides.AddComponent<MeshRenderer>();
            FolderSlideshow show = slides.AddComponent<FolderSlideshow>();
            show.path = folder;
            show.switchTime = 0.2f;
            var seen = new HashSet<int>();
            // Ten 0.05 s waits cover 0.5 s against a 0.2 s switchTime, so the sampled texture
            // widths must include both images.
            for (int i = 0; i < 10; i++)
            {
                tv.Run("wait 0.05");
                seen.Add(renderer.material.mainTexture.width);
            }
            Assert.Equal(new[] { 1, 2 }, seen.OrderBy(w => w));
        }
    }

    [Fact]
    public void BuildNumberTimingFileOverscanAndChannelRoot()
    {
        using (TV tv = new TV())
        {
            tv.Prefs("\"overscanHorizontal\": 0.1, \"overscanVertical\": 0.05");
            tv.Start();
            // Timing.cf is expected to be written at startup with an XCodeAuto entry.
            Assert.Contains("\"XCodeAuto\"", File.ReadAllText(tv.Settings + "Timing.cf"));
            tv.Run("");
            // The overscan fractions are expected to be scaled by the screen size into the
            // overlay's lower-left offset, for example 0.1 x 1280 = 128 pixels horizontally.
            Assert.Equal(new Vector2(0.1f, 0.05f) * new Vector2(Screen.width, Screen.height), TV.Find<OverscanGUI>().GetComponent<RectTransform>().offsetMin);

            tv.Run("press menu");
            Assert.Contains("[Build]", tv.Screen());
            // Clicking Build switches the label to the version text and a second click switches it
            // back.
            tv.Run("click Build");
            Assert.Contains("1.0</align></size>\nFakeTV on the console player.]", tv.Screen());
            tv.Run("click Build");
            Assert.Contains("[Build]", tv.Screen());

            tv.Answer(tv.Root);
            tv.Run("send FakeTVSettings UpdateChannelRoot");
            // The chosen folder is stored with a trailing backslash added and is saved to
            // PlayerPrefs.json.
            Assert.Equal(tv.Root + "\\", PlayerPrefs.GetString("ChannelsRoot"));
            Assert.Contains("ChannelsRoot", File.ReadAllText(tv.Folder + "/PlayerPrefs.json"));
        }
    }
}
