using UnityEngine;
using UnityEngine.UI;

// Clicks the button on this object when its Rewired action is pressed.
public class RWButtonHotkey : MonoBehaviour
{
    public string ControlName;

    Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        if (RW.Input.GetButtonDown(ControlName) && button.gameObject.activeInHierarchy && button.enabled && button.interactable)
        {
            button.onClick.Invoke();
        }
    }
}
