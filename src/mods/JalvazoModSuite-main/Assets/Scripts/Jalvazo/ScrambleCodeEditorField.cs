/*
 * A labelled text input row; Init sets the label and the input text, which defaults to empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScrambleCodeEditorField : MonoBehaviour
{
    public TextMeshProUGUI Label;
    public Image Background;
    public TMP_InputField InputField;

    public void Init(string label, string startingValue = "")
    {
        Label.text = label;
        InputField.text = startingValue;
    }
}
