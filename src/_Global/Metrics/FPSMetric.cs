/*
 * Reports frames per second from a rolling average of frame times kept across calls.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class FPSMetric : BaseMetric
{
    public string Format = "00";
    public int SamplesKept = 100;
    public string Suffix = " FPS";

    List<float> Samples = new List<float>();

    void Awake()
    {
        Setup(this);
    }

    public override string UpdateOutput()
    {
        // One sample is taken per UpdateOutput call, which means per tick or activation, not per
        // frame. The while loop also trims the window if SamplesKept was lowered.
        Samples.Add(Time.unscaledDeltaTime);

        while(Samples.Count > SamplesKept)
        {
            Samples.RemoveAt(0);
        }

        StringBuilder sb = new StringBuilder();

        float averageDelta = AverageSamples();

        // The rate is the reciprocal of the average: a 0.02 s average gives "50 FPS" with the
        // defaults.
        sb.Append((1 / averageDelta).ToString(Format));
        sb.Append(Suffix);
        
        Output = sb.ToString();
        return Output;
    }

    float AverageSamples()
    {
        float sum = 0;
        for(int i = 0; i < Samples.Count; i++)
        {
            sum += Samples[i];
        }
        return sum / Samples.Count;
    }
}
