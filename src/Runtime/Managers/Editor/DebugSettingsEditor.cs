/*
 * Builds a fixed debug settings list once in Start. It shows information labels, plus buttons to
 * open or relocate the settings folder and open the log folder. It also has a video backend cycle
 * stored under "VideoBackend", and buttons that load the backends or main scene.
 */
using System.IO;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

public class DebugSettingsEditor : MonoBehaviour
{
    public ReorderableList buttonList;
    public SettingsEditorField fieldPrefab;
    void Start()
    {
        Pull();
        // Setup runs only from Start, so re-enabling the panel does not add the rows a second
        // time.
        Setup();
    }
    void Update()
    {
        Push();
    }
    private void OnDisable()
    {
        Push();
    }
    private void OnEnable()
    {
        Pull();
    }
    public void Pull()
    {

    }
    public void Push()
    {

    }
    public void Setup()
    {
        // Each AddField call instantiates a new row at the end of the list content, so the call
        // order is the on-screen order.
        AddField().InitLabel("Info");
        AddField().InitLabel(string.Format("Platform: {0}",Application.platform));
        AddField().InitLabel(string.Format("Version: {0}.{1}", BuildScript.Current.majorVersion, BuildScript.Current.minorVersion));
        AddField().InitSpacer();
        AddField().InitLabel("Folders");
        AddField().InitButton("Open Settings Folder",()=> { ExplorerWindow.Launch(Paths.Settings); });
        AddField().InitButton("Edit Settings.cf", () => { ExplorerWindow.Launch(Paths.Settings+"Settings.cf"); });
        AddField().InitButton("Relocate Settings Folder", () => { FindObjectOfType<SettingsPath>().SetSettingsFolder(); });
        AddField().InitSpacer();
        AddField().InitButton("Open Logs Folder", () => {
            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The parent of the roaming ApplicationData folder is joined with "LocalLow\" plus the
            // company and product names, which is where Unity's player logs live on Windows.
            var logPath = Directory.GetParent(appDataPath) + "\\LocalLow\\"
                  + Application.companyName + "\\" + Application.productName;
            Debug.Log("Open AppData Logs Folder: " + logPath);
            ExplorerWindow.Launch(logPath);
        });
        AddField().InitSpacer();
        AddField().InitLabel("Backends");
        // The stored index follows the list order: 0 is VLC, 1 is Unity and 2 is AVPro. The
        // default is 0, and each change is saved immediately.
        AddField().InitCycleButton(new List<string>() { "Backend - VLC", "Backend - Unity", "Backend - AVPro" }, PPrefs.GetInt("VideoBackend", 0), (i, s) => {
            PPrefs.SetInt("VideoBackend", i);
            PPrefs.Save();
        });
        AddField().InitButton("Open Backends Scene", () => {
            SceneManager.LoadScene("Video Backends");
        });
        AddField().InitSpacer();
        AddField().InitLabel("Restart");
        AddField().InitButton("Restart (Apply All Settings)", () => {
            SceneManager.LoadScene("FakeTV");
        });



    }
    /// <summary>
    /// Text that fails to parse, such as "abc", is reset to the default, and the default is stored
    /// instead.
    /// </summary>
    void trySetIntFromTextInput(TMPro.TMP_InputField input, int defaultValue, string playerPrefsKey)
    {
        int result = defaultValue;
        try
        {
            result = Convert.ToInt32(input.text);
        }
        catch
        {
            input.text = defaultValue.ToString();
        }
        PPrefs.SetInt(playerPrefsKey, result);
        PPrefs.Save();
    }

    SettingsEditorField AddField()
    {
        return Instantiate(fieldPrefab, buttonList.Content);
    }
}
