/*
 * Creates a child object with an AudioSource under the given parent and always gives it a
 * VLCBackend, warning when the stored choice asks for another.
 */
using UnityEngine;

public static class VideoBackendFactory
{
    static readonly string[] Names = { "VLC", "Unity", "AVPro" };

    public static VideoBackend CreateBackend(Transform parent)
    {
        var go = new GameObject("VideoBackend");
        go.transform.SetParent(parent);
        go.AddComponent<AudioSource>();

        int choice = PPrefs.GetInt("VideoBackend", 0);
        if (choice != 0)
        {
            // Names are shown for 1 and 2; any other value, such as 5 or -1, is printed as the
            // number.
            string name = choice > 0 && choice < Names.Length ? Names[choice] : choice.ToString();
            Debug.LogWarning("Video backend \"" + name + "\" is not available here, using VLC.");
        }
        return go.AddComponent<VLCBackend>();
    }
}
