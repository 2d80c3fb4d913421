using UnityEngine;

// A simple timer for logging how long a step takes.
public static class Stopwatch
{
    static System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();

    public static void Start()
    {
        watch.Restart();
    }

    public static void Stop(string label)
    {
        watch.Stop();
        Debug.Log(label + ": " + watch.ElapsedMilliseconds + " ms");
    }
}
