/*
 * Starts the player on channel 1, "Alpha" (a.mkv then b.mp4), and checks three things: the tag
 * keys write the channel's Tags into its .tv file and the current tag into Settings.cf; the metric
 * keys change the overlay text and save MetricIndex and MetricHide; and each metric kind produces
 * its own text. Alpha gives every test the same tuned channel, and Saved reads the preferences
 * back from disk, so each check sees what a new start would load.
 */
using System.IO;
using System.Linq;
using Xunit;

// The tag keys on the playing channel, and the metric keys and kinds on the overlay.
public class TagsAndMetricsTests
{
    /// <summary>
    /// Tunes channel 1 with a digit and enter, as a user would. Setting TimeCreated to now restarts
    /// the channel's loop, so offset 0 lies inside a.mkv's first 2023 ms. The caller owns the
    /// returned TV and disposes it.
    /// </summary>
    static TV Alpha()
    {
        TV tv = new TV();
        tv.Channel("Alpha", 1, "a.mkv:2023", "b.mp4:1000");
        tv.Start();
        tv.Run("press 1", "press enter");
        TV.Tuner.currentChannel.TimeCreated = Channel.Now; // a.mkv plays for the next 2 s
        return tv;
    }

    static string Saved(TV tv, string key)
    {
        // Gives null when the key is absent. JToken.ToString turns booleans into "True" or
        // "False", which the asserts below compare against.
        return Newtonsoft.Json.Linq.JObject.Parse(tv.SettingsFile)[key]?.ToString();
    }

    [Fact]
    public void TagKeysToggleSelectAndPickTheChannelsTags()
    {
        using (TV tv = Alpha())
        {
            string file = tv.Root + "Channels/Alpha.tv";
            // With no tag chosen yet, the tag key adds "TAG" to the playing channel and writes it
            // to Alpha.tv at once.
            tv.Run("press tag");
            Assert.Contains("ADDED TAG", tv.Screen());
            Assert.Equal(new[] { "TAG" }, Channels.LoadFromTvFile(file).Tags);

            TV.Find<Tags>().AddTag("News");
            tv.Run("press nextTag");
            Assert.Equal("News", Tags.CurrentTag);
            Assert.Equal("News", Saved(tv, "currentTag"));

            // After this press Alpha holds both TAG and News, and getTag picks TAG from them, so
            // the next tag press removes TAG and leaves News.
            tv.Run("press tag", "press getTag");
            Assert.Equal("TAG", Tags.CurrentTag);
            tv.Run("press tag");
            Assert.Contains("REMOVED TAG", tv.Screen());
            Assert.Equal(new[] { "News" }, Channels.LoadFromTvFile(file).Tags);
        }
    }

    [Fact]
    public void MetricKeysCycleTheOverlayTextAndKeepTheChoice()
    {
        using (TV tv = Alpha())
        {
            Metrics metrics = TV.Find<Metrics>();
            // The first metrics press lands on the file-name metric and saves its index, 7, to
            // Settings.cf.
            tv.Run("press metrics");
            Assert.Equal("a.mkv", metrics.OutputText.text);
            Assert.Equal("7", Saved(tv, "MetricIndex"));

            tv.Run("press allMetrics");
            Assert.Equal("00 Blank Metric", metrics.AllMetrics[metrics.Index].name);

            // hideMetrics blanks the text and saves MetricHide; the next metrics press shows the
            // text again and clears the flag.
            tv.Run("press metrics", "press hideMetrics");
            Assert.Equal("", metrics.OutputText.text);
            Assert.Equal("True", Saved(tv, "MetricHide"));
            tv.Run("press metrics");
            Assert.Equal(("a.mkv", "False"), (metrics.OutputText.text, Saved(tv, "MetricHide")));
        }
    }

    [Fact]
    public void EachMetricKindShowsItsText()
    {
        using (TV tv = Alpha())
        {
            Metrics metrics = TV.Find<Metrics>();
            FakeTVSettings.current.shortChannelLengthMS = 1000;
            // Switches metrics directly, without key presses or saving, and reads the resulting
            // overlay text.
            string Show(string name)
            {
                metrics.SwitchMetric(metrics.AllMetrics.First(m => m.name == name));
                return metrics.OutputText.text;
            }

            Assert.True(string.IsNullOrEmpty(Show("00 Blank Metric")));
            Assert.Equal("OK  ", Show("01 Errors"));
            Assert.Matches(@"^\d+ FPS$", Show("02 FPS"));
            Assert.Equal("0.00gb", Show("03 Size On Disk"));
            // Shows the channel number, the name, and the current entry out of the playlist count:
            // entry 1 of 2.
            Assert.Equal("01. Alpha 001/002", Show("04 Episodes Number"));
            Assert.Matches(@"^\d\d[: ]\d\d$", Show("06 Clock"));
            // A 30-character bar of dashes with one '|' marking the position in the current video.
            Assert.Matches(@"^-*\|-*$", Show("07 Progress Bar"));
            Assert.Equal(30, Show("07 Progress Bar").Length);
            Assert.Equal("a.mkv", Show("08 File Name"));

            // This change is made only in memory: one entry with Length -1 is enough for Errors to
            // switch from "OK" to the missing-lengths text.
            TV.Tuner.currentChannel.playlist[1].Length = -1;
            Assert.Equal("MISSING LENGTHS", Show("01 Errors"));
        }
    }
}
