/*
 * Produces a clock string in one of two forms. One is the current Unix time in milliseconds passed
 * through FormatTimespan. The other is a local time built from hour, minute and optional second
 * parts, with 12-hour, AM/PM and blinking-separator options.
 */
using System;
using System.Text;
using UnityEngine;

public class ClockMetric : BaseMetric
{
    public bool UnixTime = true;
    public string UnixTimeFormat = "ffff";
    
    public string hoursFormat = "00";
    public bool TwelveHourSystemTime = true;
    public string SystemTimeSeperator = ":";
    
    public string minutesFormat = "00";
    public string secondsFormat = "00";
    public bool ShowSeconds;
    public bool BlinkySeperators = true;
    public string BlinkySeperator = " ";
    
    public bool ShowAmPm;
    public string AM = " AM";
    public string PM = " PM";

    void Awake()
    {
        Setup(this);
    }

    public override string UpdateOutput()
    {
        if(UnixTime)
        {
            // With the default "ffff" pattern, every unit folds into the fraction, so the full
            // millisecond count since the Unix epoch is printed.
            Output = FormatTimespan.CustomFormat(
                DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                UnixTimeFormat);
        } else
        {
            Output = BuildTimeString();
        }
        return Output;
    }

    /// <summary>
    /// Builds the local time string from the hour, minute and second settings.
    /// </summary>
    string BuildTimeString()
    {
        StringBuilder sb = new StringBuilder();

        int hour = DateTime.Now.Hour;
        int min = DateTime.Now.Minute;
        int sec = DateTime.Now.Second;

        // On odd seconds the blink separator replaces the normal one, so the two alternate each
        // second.
        string seperator = BlinkySeperators && sec % 2 != 0 ? BlinkySeperator : SystemTimeSeperator;

        bool pm = false;
        // AM or PM is decided from the 24-hour value, before the 12-hour conversion below changes
        // it.
        if (hour >= 12)
        {
            pm = true;
        }
        if (TwelveHourSystemTime)
        {
            // In 12-hour mode, hour 0 becomes 12, 13 to 23 become 1 to 11, and 12 stays 12.
            if (hour > 12)
            {
                hour -= 12;
            }
            if (hour <= 0)
            {
                hour += 12;
            }
        }
        
        sb.Append(hour.ToString(hoursFormat));
        sb.Append(seperator);
        sb.Append(min.ToString(minutesFormat));
        if(ShowSeconds)
        {
            sb.Append(seperator);
            sb.Append(sec.ToString(secondsFormat));
        }
        if(ShowAmPm)
        {
            if(pm)
            {
                sb.Append(PM);
            } else
            {
                sb.Append(AM);
            }
        }
        
        return sb.ToString();
    }
}
