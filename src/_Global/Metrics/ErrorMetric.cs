/*
 * Lists problems with the tuned channel and its current entry as a row of labels in a fixed order.
 * When none apply it shows an OK label instead. Setting a label to blank or whitespace turns that
 * check off.
 */
using System.Text;
using UnityEngine;

public class ErrorMetric : BaseMetric
{
    public string Seperator = "  ";
    public string ChannelFlagged = "FLAGGED";
    public string Empty = "EMPTY";
    public string BadPaths = "BAD PATHS";
    public string MissingLengths = "MISSING LENGTHS";
    public string NonRoot = "NON-ROOT";
    public string Short = "SHORT";
    public string Dupes = "DUPES";
    public string FileFlagged = "FLAGGED FILE";
    public string OK = "OK  ";
    
    FakeTVTuner tuner;

    void Awake()
    {
        tuner = FindObjectOfType<FakeTVTuner>();
        Setup(this);
    }

    public override string UpdateOutput()
    {
        return UpdateOutput(tuner.currentChannel);
    }

    public string UpdateOutput(Channel channel)
    {
        if (channel == null || channel.Static || !channel.Playable)
        {
            Output = "";
            return Output;
        }

        StringBuilder sb = new StringBuilder();

        // The label test comes first, so a disabled check never calls into the channel.
        if (!string.IsNullOrWhiteSpace(ChannelFlagged) && channel.Flagged)
            AppendWithSpace(sb, ChannelFlagged);

        if (!string.IsNullOrWhiteSpace(Empty) && channel.IsEmpty())
            AppendWithSpace(sb, Empty);

        if (!string.IsNullOrWhiteSpace(BadPaths) && channel.HasBadPaths())
            AppendWithSpace(sb, BadPaths);

        if (!string.IsNullOrWhiteSpace(MissingLengths) && channel.HasMissingLengths())
            AppendWithSpace(sb, MissingLengths);

        if (!string.IsNullOrWhiteSpace(NonRoot) && channel.HasAbsolutePaths())
            AppendWithSpace(sb, NonRoot);

        if (!string.IsNullOrWhiteSpace(Short) && channel.IsShort())
            AppendWithSpace(sb, Short);

        if (!string.IsNullOrWhiteSpace(Dupes) && channel.HasDuplicatePaths())
            AppendWithSpace(sb, Dupes);

        // The entry check needs a current entry and is skipped when there is none.
        if (!string.IsNullOrWhiteSpace(FileFlagged) && channel.CurrentEntry != null && channel.CurrentEntry.Flagged)
            AppendWithSpace(sb, FileFlagged);

        // Shown only when no earlier label was added. A channel that is both flagged and empty
        // gives "FLAGGED  EMPTY" with the default two-space separator.
        if (!string.IsNullOrWhiteSpace(OK) && sb.Length == 0)
            AppendWithSpace(sb, OK);

        


        Output = sb.ToString();
        return Output;
    }

    void AppendWithSpace(StringBuilder sb, string value)
    {
        // The separator goes between labels, never before the first one.
        if (sb.Length > 0) sb.Append(Seperator);
        sb.Append(value);
    }
}
