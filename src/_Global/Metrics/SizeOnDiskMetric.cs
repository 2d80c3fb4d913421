/*
 * Shows the tuned channel's total size on disk in the large unit, with optional small-unit and
 * decimal forms chosen by thresholds.
 */
using System.Text;
using UnityEngine;

public class SizeOnDiskMetric : BaseMetric
{
    public long SizeDivisor = 1000000000; //must be an integer
    public string SizeSuffix = "gb" ;
    public long SmallSizeDivisor = 1000000;
    public string SmallSizeSuffix = "mb" ;
    public long SmallSizeThreshold = 1 ;

    public bool UseFloatSize = true;
    public string FloatSizeFormat = "0.00";
    public long FloatSizeThreshold = 1;

    public bool UseSmallSize;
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
        long sizeInBytes = channel.GetTotalSizeBytes();
        // Both operands are longs, so the quotient is truncated before it becomes a float:
        // 2,500,000,000 bytes gives 2 with the default divisor.
        float floatSize = sizeInBytes / SizeDivisor;

        // The small unit is checked first: 400,000,000 bytes gives "400mb" when UseSmallSize is
        // on, otherwise the decimal branch gives "0.40gb". A size of 2 from the example above
        // prints as "2gb".
        if (UseSmallSize && floatSize < SmallSizeThreshold)
        {
            long smallerSize = sizeInBytes / SmallSizeDivisor;
            sb.Append(smallerSize.ToString());
            sb.Append(SmallSizeSuffix);
        }
        else if (UseFloatSize && floatSize < FloatSizeThreshold)
        {
            //user wants a decimal number and its below its threshold
            float f = (float)sizeInBytes / SizeDivisor;
            sb.Append(f.ToString(FloatSizeFormat));
            sb.Append(SizeSuffix);
        }
        else
        {
            sb.Append(floatSize.ToString());
            sb.Append(SizeSuffix);
        }

        Output = sb.ToString();
        return Output;
    }
}
