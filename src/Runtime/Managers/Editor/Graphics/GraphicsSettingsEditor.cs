/*
 * Edits the fullscreen mode and resolution values in PPrefs. Pull creates the mode button and
 * three text fields once, then fills all of them from stored values. Update shows the downscale
 * field only in mode 1 and the width and height fields only in mode 2. It then calls Push every
 * frame, and Push parses all three fields and saves them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.UI.Extensions;

public class GraphicsSettingsEditor : MonoBehaviour
{
    public ReorderableList buttonList;
    public GraphicsSettingsEditorField fieldPrefab;
    public List<GraphicsSettingsEditorField> rootFields;
    /// <summary>
    /// The index equals the stored fullscreenMode value: 0 is Native, 1 is Performance and 2 is
    /// Custom.
    /// </summary>
    private string[] fullscreenModeNames = new string[]
    {
        "Fullscreen - Native",
        "Fullscreen - Performance",
        "Fullscreen - Custom"
    };

    public int fullscreenMode;
    public GraphicsSettingsEditorField fullscreenModeButton;
    public GraphicsSettingsEditorField downscaleField;
    public GraphicsSettingsEditorField widthField;
    public GraphicsSettingsEditorField heightField;

    void Start()
    {
        Pull();
    }
    void Update()
    {
        // OnEnable runs before the first Update, so Pull has already created these fields by the
        // time they are used here.
        downscaleField.gameObject.SetActive(fullscreenMode == 1);
        widthField.gameObject.SetActive(fullscreenMode == 2);
        heightField.gameObject.SetActive(fullscreenMode == 2);
        // All three keys are written and saved every frame, including the ones whose fields are
        // hidden.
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
        fullscreenMode = PPrefs.GetInt("fullscreenMode", 0);
        if (fullscreenModeButton == null)
        {
            fullscreenModeButton = AddField();
            fullscreenModeButton.InitBigButton("FULLSCREEN MODE",
                () =>
                {
                    fullscreenMode++;
                    // The mode wraps from 2 back to 0.
                    if (fullscreenMode >= fullscreenModeNames.Length)
                    {
                        fullscreenMode = 0;
                    }
                    fullscreenModeButton.BigButtonLabel.text = fullscreenModeNames[fullscreenMode];
                    // PPrefs.Save is not called here. The Save inside the next Push follows it.
                    PPrefs.SetInt("fullscreenMode", fullscreenMode);
                });
        }
        // The label is refreshed on every Pull, so re-enabling the panel shows the stored mode.
        fullscreenModeButton.BigButtonLabel.text = fullscreenModeNames[fullscreenMode];

        if (downscaleField == null)
        {
            downscaleField = AddField();
            downscaleField.InitTextInput("Downscale", "");
        }
        // The stored defaults are 4 for downscale, 640 for width and 480 for height.
        downscaleField.TextInput.text = PPrefs.GetInt("fullscreenDownscale", 4).ToString();

        if(widthField==null)
        {
            widthField = AddField();
            widthField.InitTextInput("Width", "");
        }
        widthField.TextInput.text = PPrefs.GetInt("fullscreenWidth", 640).ToString();
        if (heightField == null)
        {
            heightField = AddField();
            // This starting text is overwritten with the stored height right after creation.
            heightField.InitTextInput("Height", "0");
        }
        heightField.TextInput.text = PPrefs.GetInt("fullscreenHeight", 480).ToString();
    }
    public void Push()
    {
        trySetIntFromTextInput(downscaleField.TextInput, 4, "fullscreenDownscale");
        trySetIntFromTextInput(widthField.TextInput, 640, "fullscreenWidth");
        trySetIntFromTextInput(heightField.TextInput, 480, "fullscreenHeight");
    }
    /// <summary>
    /// A cleared field stays empty while its default is stored, so the user can type a new value.
    /// For example, an empty width stores 640. Other bad text, such as "abc" or a number too large
    /// for an int, is reset to the default.
    /// </summary>
    void trySetIntFromTextInput(TMP_InputField input, int defaultValue, string playerPrefsKey)
    {
        int result = defaultValue;
        try
        {
            result = Convert.ToInt32(input.text);
        }
        catch
        {
            if (input.text != "") // cleared to type a new value
                input.text = defaultValue.ToString();
        }
        PPrefs.SetInt(playerPrefsKey, result);
        PPrefs.Save();
    }

    /// <summary>
    /// Each new row is appended under the list content, so creation order is display order.
    /// </summary>
    GraphicsSettingsEditorField AddField()
    {
        return Instantiate(fieldPrefab, buttonList.Content);
    }
}
