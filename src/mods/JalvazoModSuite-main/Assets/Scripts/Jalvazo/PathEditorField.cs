/*
 * Provides one row of the root-folder editor. Init shows a path and wires the row's edit and
 * remove buttons, while InitBigButton turns the row into a single labelled action button.
 * SetPosition reorders the row among its siblings.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class PathEditorField : MonoBehaviour
{
    public TextMeshProUGUI PathField;
    public Button XButton, EditButton, BigButton;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(string text, Action EditAction, Action XAction)
    {
        PathField.text = text;

        //Edit Button
        EditButton.onClick.RemoveAllListeners();
        // Listeners are cleared before adding because Pull calls Init again on reused rows, and
        // handlers would otherwise stack.
        EditButton.onClick.AddListener(() =>
        {
            EditAction();
        });

        //X Button
        XButton.onClick.RemoveAllListeners();
        XButton.onClick.AddListener(() =>
        {
            XAction();
        });

        // Hiding and clearing BigButton undoes any earlier big-button setup of this row.
        BigButton.gameObject.SetActive(false);
        BigButton.onClick.RemoveAllListeners();
    }

    //Initialize field to be a button instead.
    public void InitBigButton(string text, Action BigButtonAction)
    {
        PathField.text = text;

        EditButton.onClick.RemoveAllListeners();
        XButton.onClick.RemoveAllListeners();
        BigButton.gameObject.SetActive(true);
        BigButton.onClick.RemoveAllListeners();
        BigButton.onClick.AddListener(() =>
        {
            BigButtonAction();
        });

    }

    public void SetPosition(int siblingIndex)
    {
        transform.SetSiblingIndex(siblingIndex);
    }
}
