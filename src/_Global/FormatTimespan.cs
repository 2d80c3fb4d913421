/*
 * Turns a millisecond count into text using a small pattern language. The pattern is first split
 * into chunks: runs of d, h, m, s or f, quoted or backslash-escaped literals, and single
 * unrecognised characters. The count is then broken into units, any unit the pattern lacks is
 * folded into the next smaller one, and the chunks are rendered in order. A unit chunk's width
 * comes from how often its letter repeats, used as a zero-padded numeric format.
 */
using System.Collections.Generic;
using System.Text;

public static class FormatTimespan
{
    const string bad = "X";
    /// <summary>
    /// Unit sizes in milliseconds, so the input is read as a millisecond count.
    /// </summary>
    const long second = 1000;
    const long minute = 60 * second;
    const long hour = 60 * minute;
    const long day = 24 * hour;

    /// <summary>
    /// Formats a span of milliseconds with d, h, m, s and f chunks.
    /// Units that the format leaves out are carried into the next smaller unit that it has.
    /// </summary>
    public static string CustomFormat(long timespan, string customFormat)
    {
        List<TimeSpanFormat> chunks = GenerateChunkList(ref customFormat);

        // Plain breakdown before folding: 90061001 ms gives 1 day, 1 hour, 1 minute, 1 second and
        // 1 ms.
        long days = timespan / day;
        long hours = timespan % day / hour;
        long minutes = timespan % hour / minute;
        long seconds = timespan % minute / second;
        long fraction = timespan % second;

        bool hasDays = false;
        bool hasHours = false;
        bool hasMinutes = false;
        bool hasSeconds = false;

        foreach (TimeSpanFormat chunk in chunks)
        {
            if (chunk.Type == TimeSpanFormatType.Days) hasDays = true;
            else if (chunk.Type == TimeSpanFormatType.Hours) hasHours = true;
            else if (chunk.Type == TimeSpanFormatType.Minutes) hasMinutes = true;
            else if (chunk.Type == TimeSpanFormatType.Seconds) hasSeconds = true;
        }

        // Folding cascades downward, so a missing unit carries everything above it. With pattern
        // "hh\:mm" and 90061001 ms, hours becomes 25 and minutes stays 1. Seconds fold into
        // fraction (1001), which that pattern never prints, so the result is "25:01". With only f
        // chunks, the whole count ends up in fraction.
        if (!hasDays) hours += days * 24;
        if (!hasHours) minutes += hours * 60;
        if (!hasMinutes) seconds += minutes * 60;
        if (!hasSeconds) fraction += seconds * second;

        StringBuilder sb = new StringBuilder();
        foreach (TimeSpanFormat chunk in chunks)
        {
            switch (chunk.Type)
            {
                // A Bad chunk prints the X constant, not its own character.
                case TimeSpanFormatType.Bad:
                    sb.Append(bad);
                    break;
                case TimeSpanFormatType.Literal:
                    sb.Append(chunk.String);
                    break;
                case TimeSpanFormatType.Days:
                    sb.Append(FormatTimespanChunk(chunk, days));
                    break;
                case TimeSpanFormatType.Hours:
                    sb.Append(FormatTimespanChunk(chunk, hours));
                    break;
                case TimeSpanFormatType.Minutes:
                    sb.Append(FormatTimespanChunk(chunk, minutes));
                    break;
                case TimeSpanFormatType.Seconds:
                    sb.Append(FormatTimespanChunk(chunk, seconds));
                    break;
                case TimeSpanFormatType.Fractional:
                    sb.Append(FormatFractionalTimespanChunk(chunk, fraction));
                    break;
            }
        }
        return sb.ToString();
    }

    //One f shows tenths, two show hundredths, more show milliseconds.
    static string FormatFractionalTimespanChunk(TimeSpanFormat chunk, long value)
    {
        // The chunk's string is a run of zeros, so its length is the number of f letters. Fraction
        // normally holds 0 to 999 ms: 456 shows as 4 with "f", 45 with "ff" and 0456 with "ffff".
        // If seconds were folded in, the value can be larger; for example, 1234 ms with only "f"
        // gives 12.
        int digits = chunk.String.Length;
        if (digits == 1) value /= 100;
        else if (digits == 2) value /= 10;
        return FormatTimespanChunk(chunk, value);
    }

    static string FormatTimespanChunk(TimeSpanFormat chunk, long value)
    {
        // The run of zeros acts as a custom numeric format, padding to at least that many digits
        // without truncating longer values: 5 with "00" gives 05, and 125 with "00" gives 125.
        return value.ToString(chunk.String);
    }

    static List<TimeSpanFormat> GenerateChunkList(ref string format)
    {
        List<TimeSpanFormat> chunks = new List<TimeSpanFormat>();
        int index = 0;
        // Each ChewFormat call moves index forward by at least one, so the loop ends; an empty
        // pattern yields no chunks and an empty result.
        while (index < format.Length)
        {
            chunks.Add(ChewFormat(ref format, ref index));
        }
        return chunks;
    }

    static TimeSpanFormat ChewFormat(ref string format, ref int index)
    {
        TimeSpanFormat chunk = new TimeSpanFormat();
        char c = format[index];

        if (c == '\\')
        {
            //Escaped single character
            chunk.Type = TimeSpanFormatType.Literal;
            // A trailing backslash yields an empty literal and moves index past the end, which
            // ends the chunk loop.
            chunk.String = index + 1 < format.Length ? format[index + 1].ToString() : string.Empty;
            index += 2;
        }
        else if (c == '\'')
        {
            //Quoted text up to the closing quote
            chunk.Type = TimeSpanFormatType.Literal;
            // An unclosed quote takes the rest of the pattern as literal text, and index then
            // lands one past the end.
            int start = index + 1;
            int end = start;
            while (end < format.Length && format[end] != '\'') end++;
            chunk.String = format.Substring(start, end - start);
            index = end + 1;
        }
        else if (c == 'd' || c == 'h' || c == 'm' || c == 's' || c == 'f')
        {
            if (c == 'd') chunk.Type = TimeSpanFormatType.Days;
            else if (c == 'h') chunk.Type = TimeSpanFormatType.Hours;
            else if (c == 'm') chunk.Type = TimeSpanFormatType.Minutes;
            else if (c == 's') chunk.Type = TimeSpanFormatType.Seconds;
            else chunk.Type = TimeSpanFormatType.Fractional;
            // ChewTimespanChunk consumes the whole run of one letter, so "hh" becomes one Hours
            // chunk with format "00", while "hmh" gives three separate chunks.
            chunk.String = new string('0', ChewTimespanChunk(ref format, ref index));
        }
        else
        {
            chunk.Type = TimeSpanFormatType.Bad;
            chunk.String = c.ToString();
            index++;
        }
        return chunk;
    }

    //Counts how many times the current character repeats and moves past them.
    static int ChewTimespanChunk(ref string format, ref int index)
    {
        char c = format[index];
        int count = 0;
        // The first pass always matches, since the current character equals itself, so the count
        // is at least one.
        while (index < format.Length && format[index] == c)
        {
            count++;
            index++;
        }
        return count;
    }

    public class TimeSpanFormat
    {
        public TimeSpanFormatType Type;
        public string String;
    }

    public enum TimeSpanFormatType
    {
        Bad = 0,
        Literal = 1,
        Days = 2,
        Hours = 3,
        Minutes = 4,
        Seconds = 5,
        Fractional = 6,
    }
}
