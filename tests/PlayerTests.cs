using System.IO;
using UnityEngine;
using Xunit;

// The start (player/): the scene is built, typed numbers tune a channel, holding quit ends the run.
public class PlayerTests
{
    [Fact]
    public void TypedNumberTunesChannelAndHoldingQuitEnds()
    {
        using (TV tv = new TV())
        {
            tv.Channel("Alpha", 1, "a.mkv:2023");
            tv.Channel("Beta", 2, "b.mp4:1000");
            tv.Start();

            // The typed digits take effect on enter.
            tv.Run("press 1", "press enter");

            Assert.Equal("Alpha", TV.Tuner.currentChannel.Name);
            string[] screen = tv.Screen().Split('\n');
            Assert.Contains("Alpha", screen);
            Assert.Contains("01", screen);

            // Holding quit for 1.2 s is enough to request quit.
            tv.Run("hold quit 1.2");
            Assert.True(Host.QuitRequested);
        }
    }
}
