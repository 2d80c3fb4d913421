/// <summary>
/// A length given as the whole, the part played, or the part left.
/// </summary>
public enum LengthMetricType
{
    Total,
    Elapsed,
    Remaining
}
