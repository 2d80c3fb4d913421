/*
 * Exercises the menu pages, the main menu buttons and the channel guide on a running TV that is
 * tuned to its first channel. Keys and clicks are sent through Run, and the results are read from
 * the Menus and TVGuide state. The page test checks that the overlay is hidden exactly while a
 * page is open, and that MenuHideTime closes an idle page.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu pages (Menus), the main menu's buttons (MainMenu) and the guide (TVGuide, TVGuideEntry, the clicky lists).
public class MenuTests
{
    [Fact]
    public void EachPageKeyOpensAndClosesItsPageAndMenusHideAfterMenuHideTime()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 1, "a.mkv:2023");
            tv.Prefs("\"MenuHideTime\": 1");
            tv.Start();
            tv.Run("press 1", "press enter");
            Menus menus = TV.Find<Menus>();
            // Each entry gives the key that toggles a page, the page it opens and a check that the
            // page is visible; the guide also needs its row layout to be active.
            var pages = new (string key, MenuPage page, System.Func<bool> shown)[] {
                ("menu", MenuPage.MAIN, () => menus.mainMenu.activeSelf),
                ("guide", MenuPage.GUIDE, () => menus.guide.IsOpen && menus.guide.LayoutGroup.gameObject.activeSelf),
                ("editChannel", MenuPage.PLAYLIST, () => menus.playlistEditor.activeSelf),
                ("editNumbers", MenuPage.NUMBERS, () => menus.numbersEditor.activeSelf),
                ("editPreferences", MenuPage.PREFERENCES, () => menus.prefencesEditor.activeSelf),
                ("editControls", MenuPage.CONTROLS, () => menus.controlsEditor.isOpen),
                ("editCheats", MenuPage.CHEATS, () => menus.cheatsEditor.activeSelf) };
            foreach (var p in pages)
            {
                tv.Run("press " + p.key);
                Assert.Equal(p.page, menus.currentPage);
                Assert.True(p.shown(), p.key);
                Assert.False(menus.overlayGUI.activeSelf);
                tv.Run("press " + p.key);
                Assert.Equal(MenuPage.OVERLAY, menus.currentPage);
                Assert.False(p.shown(), p.key);
                Assert.True(menus.overlayGUI.activeSelf);
            }

            tv.Run("press editNumbers", "press closeMenu");
            Assert.Equal(MenuPage.OVERLAY, menus.currentPage);
            Assert.False(menus.numbersEditor.activeSelf);

            // After 0.5 s of the 1 s MenuHideTime the page is still open; by 1.5 s it has closed
            // back to the overlay.
            tv.Run("press editPreferences", "wait 0.5");
            Assert.Equal(MenuPage.PREFERENCES, menus.currentPage);
            tv.Run("wait 1");
            Assert.Equal(MenuPage.OVERLAY, menus.currentPage);
            Assert.True(menus.overlayGUI.activeSelf);
        }
    }

    [Fact]
    public void MainMenuButtonsOpenTheirPages()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 1, "a.mkv:2023");
            tv.Start();
            Menus menus = TV.Find<Menus>();
            // The main menu labels do not all match their page names: "Channels" opens the numbers
            // page and "Edit" opens the playlist page.
            foreach (var (label, page) in new[] { ("Controls", MenuPage.CONTROLS), ("Preferences", MenuPage.PREFERENCES), ("Channels", MenuPage.NUMBERS), ("Edit", MenuPage.PLAYLIST) })
            {
                tv.Run("press menu", "click " + label);
                Assert.Equal(page, menus.currentPage);
                Assert.False(menus.mainMenu.activeSelf);
                tv.Run("press closeMenu");
            }
        }
    }

    [Fact]
    public void GuideKeysMoveTheSelectionAndEnterSwitchesThenCloses()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 1, "a.mkv:2023");
            tv.Channel("Beta", 2, "b.mp4:1000");
            tv.Channel("Gamma", 3, "b.mp4:1000");
            tv.Start();
            TVGuide guide = TV.Find<TVGuide>();
            tv.Run("press 1", "press enter", "press guide");
            Assert.Equal("Alpha", guide.GetSelected().Channel.Name);

            // Moves stop at the ends of the list: right on Gamma and left on Alpha keep the
            // selection, and channelDown moves to the next higher number.
            var moves = new (string key, string name)[] { ("down", "Beta"), ("right", "Gamma"), ("right", "Gamma"), ("up", "Beta"), ("left", "Alpha"), ("left", "Alpha"), ("channelDown", "Beta"), ("channelUp", "Alpha"), ("channelDown", "Beta") };
            foreach (var m in moves)
            {
                tv.Run("press " + m.key);
                Assert.Equal(m.name, guide.GetSelected().Channel.Name);
                Assert.Equal(1, guide.Data.Count(d => d.Selected));
            }
            // Moving the selection alone does not change the channel.
            Assert.Equal("Alpha", TV.Tuner.currentChannel.Name);

            // Enter on a channel other than the current one tunes to it and keeps the guide open;
            // enter on the current channel closes it.
            tv.Run("press enter");
            Assert.Equal("Beta", TV.Tuner.currentChannel.Name);
            Assert.True(guide.IsOpen);
            tv.Run("press enter");
            Assert.False(guide.IsOpen);
            Assert.Equal(MenuPage.OVERLAY, Menus.CurrentPage);

            tv.Run("press 0", "press enter", "press guide");
            Assert.True(guide.IsOpen, "the guide opens on static (empty number 0)");
        }
    }

    [Fact]
    public void ClickingAGuideRowSelectsThenPlaysAndTheCurrentRowCloses()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 1, "a.mkv:2023");
            tv.Channel("Gamma", 3, "b.mp4:1000");
            tv.Start();
            TVGuide guide = TV.Find<TVGuide>();
            tv.Run("press 1", "press enter", "press guide");
            // Number 2 has no channel, yet it still gets its own row in the guide.
            Assert.Contains("[02]", tv.Screen().Split('\n'));

            // Three clicks on the same row select it, then play it, then close the guide because
            // it is now the current channel.
            tv.Run("click 03 Gamma");
            Assert.Equal("Gamma", guide.GetSelected().Channel.Name);
            Assert.Equal("Alpha", TV.Tuner.currentChannel.Name);
            tv.Run("click 03 Gamma");
            Assert.Equal("Gamma", TV.Tuner.currentChannel.Name);
            Assert.True(guide.IsOpen);
            tv.Run("click 03 Gamma");
            Assert.False(guide.IsOpen);
        }
    }

    // A list longer than its rows: scrolling clamps to [0, ScrollMax] and row i shows item ScrollPosition + i.
    [Fact]
    public void GuideScrollingClampsAndRowsShowTheirItems()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 1, "a.mkv:2023");
            tv.Channel("Zeta", 12, "b.mp4:1000");
            tv.Start();
            TVGuide guide = TV.Find<TVGuide>();
            tv.Run("press 1", "press enter", "press guide");
            // Numbers 0 through 12 give 13 rows, and the 10 displays leave a ScrollMax of 13 - 10
            // = 3.
            Assert.Equal(13, guide.Data.Count);
            Assert.Equal(3, guide.ScrollMax);
            Assert.Equal(0, guide.ScrollPosition);
            Assert.Equal("01 Alpha", guide.Displays[1].Text.text);

            guide.Scroll(100);
            Assert.Equal(3, guide.ScrollPosition);
            // At position 3 display 0 shows number 3, and an empty number shows only its digits;
            // display 9 shows item 3 + 9 = 12.
            Assert.Equal("03", guide.Displays[0].Text.text);
            Assert.Equal("12 Zeta", guide.Displays[9].Text.text);
            guide.Scroll(-100);
            Assert.Equal(0, guide.ScrollPosition);
            Assert.Equal("00", guide.Displays[0].Text.text);

            // A negative vertical wheel value scrolls down the list, raising ScrollPosition.
            Host.MouseScroll = new Vector2(0, -1);
            tv.Run("wait 0.05");
            Host.MouseScroll = Vector2.zero;
            Assert.True(guide.ScrollPosition > 0);
        }
    }
}
