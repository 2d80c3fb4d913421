using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Fills in PlaylistEntry.Length for entries whose length is zero or negative, using a pool of
/// ScannerPlayer instances. At most one entry is handed out per Update.
/// </summary>
public class MetaDataScanner : MonoBehaviour
{
    //This component is a one-shot data scanner intended to pull information unavailable from libvlc/VideoBackend
    //It works independently of the TV and creates its own players.

    //Steps to scan data for a given playlist:
    //1. Find A ScannerPlayer that is not busy
    //2. Find an unchecked entry

    private static MetaDataScanner current;

    public ScannerPlayer prefab;
    private List<ScannerPlayer> scanners = new List<ScannerPlayer>();
    public int scannerCount = 10;
    public float timeout = 3f;
    public float delay;
    private float timer;

    private List<PlaylistEntry> queueToScan = new List<PlaylistEntry>();
    public int Remaining;

    void Start()
    {
        // The static Scan goes through this instance, so it cannot be used before this Start has
        // run.
        current = this;
        // Preference values replace whatever was set in the inspector.
        scannerCount = PPrefs.GetInt("scannerCount", 5);
        timeout = PPrefs.GetFloat("scannerTimeout", 15f);
        delay = PPrefs.GetFloat("scannerDelay", 0f);
    }

    private void Update()
    {
        timer += Time.deltaTime;
        // The timer resets even when no scanner is free, so a busy pool waits another full delay.
        // With delay 0, one entry can start per frame.
        if (timer >= delay && queueToScan.Count > 0)
        {
            timer = 0;
            ScannerPlayer player = GetOpenScanner();
            if (player != null)
            {
                //take the first entry
                PlaylistEntry entry = queueToScan[0];
                queueToScan.RemoveAt(0);
                Remaining = queueToScan.Count;

                player.Scan(entry, timeout);
            }
        }
    }

    public static void Scan(List<PlaylistEntry> playlist)
    {
        current.scan(playlist);
    }

    private void scan(List<PlaylistEntry> playlist)
    {
        //Make sure we have all the scanners we need.
        while(scanners.Count < scannerCount)
        {
            scanners.Add(Instantiate(prefab, transform));
        }

        //Fill the queue
        foreach(PlaylistEntry entry in playlist)
        {
            // Entries with a known length, and entries already queued, are skipped, so repeated
            // calls do not queue the same entry twice.
            if(entry.Length <= 0 && !queueToScan.Contains(entry))
            {
                queueToScan.Add(entry);
            }
        }
    }

    private ScannerPlayer GetOpenScanner()
    {
        foreach (ScannerPlayer player in scanners)
        {
            if (player.finished)
            {
                return player;
            }
        }

        return null;
    }
}
