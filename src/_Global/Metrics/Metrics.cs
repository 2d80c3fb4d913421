/*
 * Loads metric settings from .met files, keeps one metric active and copies its output to a text
 * element each frame. Each file becomes an instance of the prefab whose type matches the type
 * recorded in the file, named after the file and sorted by name. Buttons cycle through a main list
 * or the full list of names, or hide the display. A channel switch re-activates the current metric
 * so it refreshes at once, and an optional timer hides the display. The index and hidden state are
 * saved to preferences on each change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;
using Rewired;
using TMPro;

public class Metrics : MonoBehaviour
{
    public List<BaseMetric> AllMetrics = new List<BaseMetric>();
    public List<string> AllMetricNames = new List<string>();
    public List<string> MainMetricNames = new List<string>();
    public List<BaseMetric> Prefabs = new List<BaseMetric>();
    public string Output;
    public TextMeshProUGUI OutputText;

    BaseMetric CurrentMetric {
        get
        {
            if (AllMetrics.Count <= 0) return null;
            // The modulo keeps a saved index in range if fewer metrics load than before.
            return AllMetrics[Index % AllMetrics.Count];
        }
    }
    
    FakeTVTuner tuner;
    ChannelSwitch channelSwitch;

    public int Index;
    public bool Hide;
    Player input;
    
    public float timeSinceInput;
    public float hideTime = 10f;

    bool NameExists(string name)
    {
        foreach (BaseMetric metric in AllMetrics)
        {
            if (metric.name == name) return true;
        }
        return false;
    }

    /// <summary>
    /// The full list keeps the saved order for names that still exist, drops missing ones and
    /// appends new ones, then saves the result. Example: saved "B","Z" with A and B loaded gives
    /// "B","A". The main list is used as stored, without this filtering.
    /// </summary>
    void GetNamesFromJSON()
    {
        MainMetricNames = PPrefs.GetJSON("MainMetrics",
            new List<string> { "00 Blank Metric", "08 File Name", "07 Progress Bar", "04 Episodes Number", "06 Clock" });

        List<string> savedList = PPrefs.GetJSON<List<string>>("AllMetrics", new List<string>());
        List<string> final = new List<string>();
        foreach (string m in savedList)
        {
            if (NameExists(m)) final.Add(m);
        }
        foreach (BaseMetric m in AllMetrics)
        {
            if (!final.Contains(m.name))
            {
                final.Add(m.name);
            }
        }

        AllMetricNames = final;
        PPrefs.SetJSON("AllMetrics", AllMetricNames);
    }
    
    void Awake()
    {
        tuner = FindObjectOfType<FakeTVTuner>();
        channelSwitch = FindObjectOfType<ChannelSwitch>();
        input = ReInput.players.GetPlayer(0);
        //Get preferences
        Index = PPrefs.GetInt("MetricIndex", 0);
        Hide = PPrefs.GetBool("MetricHide", false);

        // Scanning must come first, since SwitchMetric and GetNamesFromJSON both rely on the
        // loaded list.
        ScanForMetrics();
        OutputText.text = "";
        SwitchMetric(Index);

        GetNamesFromJSON();

        // A stored 0 replaces the field's 10 and turns the timeout off.
        hideTime = PPrefs.GetFloat("MetricHideTime", 0f);
    }

    void Update()
    {
        //Cycle metrics on main list
        if (input.GetButtonDown("metrics"))
            NextMetricInList(MainMetricNames);
        
        //Cycle metrics on all metrics list
        if(input.GetButtonDown("allMetrics"))
            NextMetricInList(AllMetricNames);

        //Toggle the metrics on and off
        if (input.GetButtonDown("hideMetrics"))
        {
            ToggleHideMetrics();
        }
        
        // An exact zero marks the frame of a switch.
        if(channelSwitch.timeSinceSwitch == 0f)
        {
            Debug.Log("Detected channel switch");
            RefreshMetric();
        }

        // Only metric buttons reset this timer, so the display is hidden hideTime seconds after
        // the last such press.
        if(hideTime > 0)
        {
            timeSinceInput += Time.deltaTime;

            if (timeSinceInput >= hideTime)
            {
                HideMetrics();
                timeSinceInput = 0;
            }
        }
        
        UpdateOutput();
    }

    //Sets output string to CurrentMetric's, or empty if no metric or channel.
    void UpdateOutput()
    {
        // When hidden, or with no playable channel, the text is cleared while the metric stays
        // active.
        if(Hide || tuner.currentChannel == null || !tuner.currentChannel.Playable || tuner.currentChannel.Static || CurrentMetric == null)
        {
            Output = string.Empty;
        } else
        {
            Output = CurrentMetric.Output;
        }
        OutputText.text = Output;
    }

    void NextMetric()
    {
        if (Hide)
        {
            Hide = false;
            RefreshMetric();
        }
        else
        {
            SwitchMetric(Index + 1);
        }
    }

    void NextMetricInList(List<string> names)
    {
        timeSinceInput = 0f;
        //Toggle the metrics on
        if (Hide)
        {
            // The first press while hidden only shows the display again, without moving to the
            // next metric.
            Hide = false;
            RefreshMetric();
        }
        else
        {
            //Get current name
            string currentName = CurrentMetric.name;
            // If the current metric is not in the list, the cycle restarts at its first name; past
            // the end, it wraps to the first. A name with no loaded metric gives null, which
            // matches no entry, so the current metric stays.
            int nextIndex = 0;
            //If current name is in the list we want to share
            if(names.Contains(currentName))
            {
                //Gets the index of the metric name
                nextIndex = names.IndexOf(currentName) + 1;
                //Go round if number is larger than list
                if(nextIndex >= names.Count)
                {
                    nextIndex = 0;
                }
            }

            //Switch to the metric of the name we want at the new index
            SwitchMetric(GetMetricByName(names[nextIndex]));
        }
    }

    public void SwitchMetric(BaseMetric metric)
    {
        for(int i = 0; i < AllMetrics.Count; i++)
        {
            if(AllMetrics[i] == metric)
            {
                SwitchMetric(i);
                return;
            }
        }
    }

    public void SwitchMetric(int index)
    {
        // An index past the end wraps to 0.
        if(index >= AllMetrics.Count)
        {
            index = 0;
        }
        // Deactivating before the index moves and activating after it makes the new metric refresh
        // its output at once; on a refresh, the same metric goes through both steps.
        CurrentMetric.Deactivate();
        Index = index;
        CurrentMetric.Activate();
        UpdateOutput();

        SavePPrefs();
    }

    public void RefreshMetric()
    {
        SwitchMetric(Index);
    }

    void ToggleHideMetrics()
    {
        timeSinceInput = 0f;
        Hide = !Hide;
        SavePPrefs();
        if(!Hide)
        {
            RefreshMetric();
        }
    }
    
    void HideMetrics()
    {
        Hide = true;
        SavePPrefs();
    }

    void SavePPrefs()
    {
        PPrefs.SetInt("MetricIndex", Index);
        PPrefs.SetBool("MetricHide", Hide);
        PPrefs.Save();
    }

    public void ScanForMetrics()
    {
        List<string> filelist = new List<string>();
        // The search includes subfolders.
        filelist.AddRange(Directory.GetFiles("Settings/Metrics/", "*.met", SearchOption.AllDirectories));

        // Existing instances are destroyed and the list emptied first, so a rescan replaces the
        // metrics rather than adding to them.
        foreach (BaseMetric metric in AllMetrics)
        {
            Destroy(metric.gameObject);
        }
        AllMetrics.Clear();

        //Iterate over all files found
        foreach (string path in filelist)
        {
            //Load unless file name starts with ~
            if (!Path.GetFileName(path).StartsWith("~"))
            {
                // File names starting with ~ are skipped, so renaming a file this way keeps it
                // from loading.
                LoadMetricFromJSON(path);
            }
        }

        // Sorting by name sets the index order and the order in which newly found names join the
        // full list.
        AllMetrics = AllMetrics.OrderBy(o => o.name).ToList();
    }

    public void LoadMetricFromJSON(string path)
    {
        Debug.Log("Loading Metric from "+path);
        string json = Serializer.ReadTextFile(path);
        string type = Serializer.GetStringType(json);

        // A type with no matching prefab is skipped, apart from the log line.
        BaseMetric prefab = GetPrefabByTypeName(type);

        if (prefab != null)
        {
            BaseMetric metric = Instantiate(prefab, transform);

            // The file name becomes the metric's name, which is used for lookup and in the saved
            // name lists; the JSON then overwrites the new instance's fields.
            metric.name = Path.GetFileNameWithoutExtension(path);
            Serializer.OverwriteFromString(json, metric);

            AllMetrics.Add(metric);
        }
    }

    BaseMetric GetPrefabByTypeName(string type)
    {
        foreach (BaseMetric metric in Prefabs)
        {
            if (metric.GetType().ToString() == type)
                return metric;
        }
        return null;
    }

    BaseMetric GetMetricByName(string name)
    {
        foreach(BaseMetric m in AllMetrics)
        {
            if (m.name == name) return m;
        }
        return null;
    }
}
