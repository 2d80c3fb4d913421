/*
 * Publishes the last awakened instance's version numbers and build notes through Current.
 */
using UnityEngine;

public class BuildScript : MonoBehaviour
{
    public static BuildScript Current;

    public int majorVersion;
    public int minorVersion;
    public string buildNotes;

    void Awake()
    {
        Current = this;
    }
}
