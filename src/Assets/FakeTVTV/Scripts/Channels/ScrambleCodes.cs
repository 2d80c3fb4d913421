/*
 * Stores a master code and a list of level codes in PPrefs, along with the codes the user has
 * entered, and answers unlock checks through static methods that read the single instance
 * `current`. Awake sets that instance and loads both stored values, so no static member works
 * before it runs. Level numbers map as follows: -1 is the master code, 0 needs no code, and n ≥ 1
 * uses scrambleCodes[n - 1]. UnscrambleCode and ScrambleAllCodes change the entered list and then
 * refresh the tuner and the playlist editor. SetCode changes stored codes in memory only, and Save
 * writes them out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired.UI.ControlMapper;

public class ScrambleCodes : MonoBehaviour
{
    /// <summary>
    /// A blank or whitespace master code makes TestMasterCode true, which unlocks every level and
    /// every code.
    /// </summary>
    string masterCode;
    List<string> scrambleCodes;
    /// <summary>
    /// Codes the user has entered, with the X padding removed. UnscrambleCode adds each distinct
    /// code only once.
    /// </summary>
    public List<string> codes = new List<string>();
    public static int Count
    {
        get
        {
            return current.scrambleCodes.Count;
        }
    }
    /// <summary>
    /// Set in Awake. If several instances exist, the one that wakes last is used.
    /// </summary>
    static ScrambleCodes current;
    public FakeTVTuner tuner;
    public PlaylistEditor editor;


    #region Tests and Getters
    public static bool TestMasterCode()
    {
        return (string.IsNullOrWhiteSpace(current.masterCode) || current.codes.Contains(current.masterCode));
    }
    /// <summary>
    /// Any level past the end of the list counts as unlocked. With one stored code, level 2 gives 2
    /// - 1 &gt;= 1 and returns true.
    /// </summary>
    public static bool TestCodeLevel(int level)
    {
        if (TestMasterCode())
        {
            return true;
        }
        // This branch runs only after the master test has already failed, so level -1 reports
        // locked here.
        if (level == -1)
        {
            return TestMasterCode();
        }
        else if (level == 0)
        {
            return true;
        }
        else if (level - 1 >= current.scrambleCodes.Count)
        {
            return true;
        }
        return current.codes.Contains(current.scrambleCodes[level - 1]);
    }
    public static string GetCodeLevelCode(int level)
    {
        switch (level)
        {
            case -1:
                return current.masterCode;
            case 0:
                return "";
            default:
                return current.scrambleCodes[level - 1];
        }
    }
    /// <summary>
    /// An unlocked level shows its code wrapped as "X" + code, the same form UnscrambleCode strips
    /// back off. A locked level, or any call with neverShowCode set, gets a generic label. With
    /// Count 1, level 3 returns "BAD CODE 3" before any unlock test is made.
    /// </summary>
    public static string GetCodeLevelName(int level, bool neverShowCode = false)
    {
        if (level > Count)
        {
            return "BAD CODE " + level.ToString();
        }
        if (TestCodeLevel(level) && !neverShowCode)
        {
            switch (level)
            {
                case -1:
                    return "X" + current.masterCode;
                case 0:
                    return "NO CODE";
                default:
                    return "X" + current.scrambleCodes[level - 1];
            }
        }
        else
        {
            switch (level)
            {
                case -1:
                    return "MASTER";
                case 0:
                    return "NO CODE";
                default:
                    return "CODE " + level.ToString();
            }
        }
    }
    #endregion

    #region Manager
    void Awake()
    {
        current = this;
        Load();
    }

    /// <summary>
    /// Typing "X" or "XX" clears every entered code instead of adding one.
    /// </summary>
    public static void UnscrambleCode(string code)
    {
        if (code == "X" || code == "XX")//if you type in XX, set all codes lock
        {
            ScrambleAllCodes();
            return;
        }
        Debug.Log("UNSCRAMBLE");
        // Only the outer X runs are stripped, so "X1234X" becomes "1234". "XXX" trims down to an
        // empty string, and that empty string is then added.
        code = code.TrimStart('X');
        code = code.TrimEnd('X');
        if (!current.codes.Contains(code))
        {
            current.codes.Add(code);
        }
        // The tuner's SwitchChannel is called only while the current channel is scrambled. The
        // editor's SyncOpen is called only while the editor is active. ScrambleAllCodes repeats
        // both steps.
        if (current.tuner.currentChannel.Scrambled)
        {
            current.tuner.SwitchChannel();
        }
        if (current.editor.gameObject.activeInHierarchy)
        {
            current.editor.SyncOpen();
        }
    }
    public static void ScrambleAllCodes()
    {
        Debug.Log("SCRAMBLE ALL CODES");
        current.codes.Clear();
        if (current.tuner.currentChannel.Scrambled)
        {
            current.tuner.SwitchChannel();
        }
        if (current.editor.gameObject.activeInHierarchy)
        {
            current.editor.SyncOpen();
        }
    }
    public static bool TestCode(string code)
    {
        if (TestMasterCode())
        {
            return true;
        }
        return current.codes.Contains(code);
    }
    /// <summary>
    /// Levels past Count are ignored: with one stored code, level 2 returns at once. Level 0 has no
    /// code to set. Nothing is persisted until Save is called.
    /// </summary>
    public static void SetCode(int level, string code)
    {
        if (level - 1 >= Count)
        {
            return;
        }
        switch (level)
        {
            case -1:
                current.masterCode = code;
                break;
            case 0:
                break;
            default:
                current.scrambleCodes[level - 1] = code;
                break;
        }
    }
    void Load()
    {
        masterCode = PPrefs.GetString("MasterCode", "1337");
        // When the keys are missing, the built-in defaults apply, and the default list has one
        // entry, so Count starts at 1.
        scrambleCodes = PPrefs.GetJSON<List<string>>("ScrambleCodes", new List<string> { "1234" });
    }
    void SaveSettings()
    {
        Save();
    }
    /// <summary>
    /// Only the master and level codes are written here. The entered-codes list is not stored by
    /// this method.
    /// </summary>
    public static void Save()
    {
        PPrefs.SetString("MasterCode", current.masterCode);
        PPrefs.SetJSON("ScrambleCodes", current.scrambleCodes);
        PPrefs.Save();
    }
    #endregion
}
