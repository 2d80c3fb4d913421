/*
 * Builds a label from the scene's BuildScript version numbers, optionally followed by its build
 * notes, hides it at start, and lets this object's Button show or hide the label on each click.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuildNumberDisplay : MonoBehaviour
{
    public bool showNotes = true;

    BuildScript build;
    TextMeshProUGUI text;
    void Start()
    {
        build = FindObjectOfType<BuildScript>();
        text = GetComponentInChildren<TextMeshProUGUI>();

        string t = "<size=100>" + "<align=right>" + build.majorVersion + "." + build.minorVersion + "</align></size>";
        if (showNotes)
            t += "\n" + build.buildNotes;

        text.text = t;
        text.gameObject.SetActive(false);
        GetComponent<Button>().onClick.AddListener(() =>
        {
            text.gameObject.SetActive(!text.gameObject.activeInHierarchy);
        });
    }
}
