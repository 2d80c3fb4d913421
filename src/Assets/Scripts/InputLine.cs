/*
 * Gathers digit and arrow presses into InputString, shows it, and submits it when its timer runs
 * out or enter is pressed. Plain numbers switch channel, while strings starting with X or an arrow
 * are treated as codes and routed by their characters. A message set through ShowMessage is shown
 * until its own timer ends; otherwise the channel number or nothing is shown.
 */
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using System;



public class InputLine : MonoBehaviour
{
    public string InputString;
    public string MessageString;
    public bool AlwaysShowChannel; //displays the channel always
    public bool RequireXForArrows = true;
    public bool LateXIsEnter = true;
    public ChannelSwitch channelSwitch;
    public TextMeshProUGUI text;
    Player input;
    public float inputTimer;
    public float messageTimer;

    void Start()
    {
        input = ReInput.players.GetPlayer(0);
        if (channelSwitch == null)
            channelSwitch = FindObjectOfType<ChannelSwitch>();
    }

    // Update is called once per frame
    void Update()
    {
        PlayerInput();

        // Typed input takes priority over a message, and a message over the channel number.
        if (IsInput)
        {
            inputTimer -= Time.deltaTime;
            if (inputTimer <= 0)
            {
                SubmitInputString();
            }
            text.text = InputString;
        }
        else if (IsMessage)
        {
            messageTimer -= Time.deltaTime;
            if (messageTimer <= 0)
            {
                MessageString = "";
            }
            text.text = MessageString;
        }
        else if (AlwaysShowChannel)
        {
            text.text = channelSwitch.TunerChannelNumber.ToString();
        }
        else
        {
            text.text = "";
        }
    }

    void SubmitInputString()
    {
        // Codes are told apart by their first character: X-only codes go to ScrambleCodes, '>'
        // codes are only logged, and the rest go to CheatCodes.
        if (IsAnyCode)
        {
            if (IsScrambleCode)
            {
                Debug.Log("Uncramble Code: " + InputString);
                ScrambleCodes.UnscrambleCode (InputString);
            }
            else if (IsSpeedDialCode)
            {
                Debug.Log("Speed Dial Code: " + InputString);
            }
            else // normal cheat code
                CheatCodes.HandleCheatCode(InputString);
        }
        else
        {
            try
            {
                // Convert.ToInt32 throws on text it cannot parse or on values too large for an
                // int, such as "99999999999"; the catch only logs.
                int channelNumber = Convert.ToInt32(InputString);

                channelSwitch.SwitchChannel(channelNumber);
            }
            catch
            {
                Debug.Log("BAD INT");
            }
        }

        // Clearing the string also ends the input display, so the next frame shows a message or
        // the channel.
        InputString = "";
    }

    bool IsAnyCode
    {
        get
        {
            return InputString.StartsWith("X") || InputString.StartsWith("<") || InputString.StartsWith(">") || InputString.StartsWith("v") || InputString.StartsWith("^");
        }
    }

    bool IsScrambleCode
    {
        get
        {
            // "X123" counts as a scramble code, but "X1<" does not.
            return InputString.StartsWith("X") && !InputString.Contains("<") && !InputString.Contains(">") && !InputString.Contains("v") && !InputString.Contains("^");
        }
    }

    bool IsSpeedDialCode
    {
        get
        {
            // ">12" counts as a speed dial code, but ">1^" is handled as a cheat code.
            return InputString.StartsWith(">") && !InputString.Contains("<") && !InputString.Contains("X") && !InputString.Contains("v") && !InputString.Contains("^");
        }
    }

    bool IsInput { get { return !string.IsNullOrWhiteSpace(InputString); } }
    bool IsMessage { get { return !string.IsNullOrWhiteSpace(MessageString); } }

    void PlayerInput()
    {
        if (input.GetButtonDown("0")) AddInput("0");
        if (input.GetButtonDown("1")) AddInput("1");
        if (input.GetButtonDown("2")) AddInput("2");
        if (input.GetButtonDown("3")) AddInput("3");
        if (input.GetButtonDown("4")) AddInput("4");
        if (input.GetButtonDown("5")) AddInput("5");
        if (input.GetButtonDown("6")) AddInput("6");
        if (input.GetButtonDown("7")) AddInput("7");
        if (input.GetButtonDown("8")) AddInput("8");
        if (input.GetButtonDown("9")) AddInput("9");



        // With RequireXForArrows set, arrows are ignored until a code has been started, so plain
        // channel entry never picks them up.
        if (!RequireXForArrows || IsAnyCode)
        {
            if (input.GetButtonDown("up")) AddInput("^");
            if (input.GetButtonDown("down")) AddInput("v");
            if (input.GetButtonDown("left")) AddInput("<");
            if (input.GetButtonDown("right")) AddInput(">");
        }

        // Scramble starts a code on an empty line; later presses submit only when LateXIsEnter is
        // set and are otherwise ignored.
        if (input.GetButtonDown("scramble"))
            if (InputString == "")
                AddInput("X");
            else if (LateXIsEnter)
            {
                SubmitInputString();
                // Returning here stops enter in the same frame from submitting a second time.
                return;
            }
        if (input.GetButtonDown("enter"))
        {
            SubmitInputString();
            return;
        }
    }

    void AddInput(string input)
    {
        InputString += input;
        // Every key restarts the timer: 4 s for scramble codes, 300 s for other codes and 1.1 s
        // for numbers by default. Typing 1 and then 2 within 1.1 s submits 12 1.1 s after the 2.
        if (IsAnyCode)
            if (IsScrambleCode)
                inputTimer = PPrefs.GetFloat("XCodeAutoTime", 4);
            else
                inputTimer = PPrefs.GetFloat("OtherCodeAutoTime", 300);
        else
            inputTimer = PPrefs.GetFloat("ChannelSwitchAutoTime", 1.1f);
    }

    public void ShowMessage(string message)
    {
        MessageString = message;
        messageTimer = PPrefs.GetFloat("ShowMessageTime", 1);
    }
}
