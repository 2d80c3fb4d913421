/*
 * Mirrors every Unity log message into an on-screen text panel, color-coded by log type. Awake
 * adds the handler to Application.logMessageReceived and OnDestroy removes it; text keeps
 * accumulating while the panel is hidden. With enableControlsAndPrefs set, visibility and
 * stack-trace level come from PPrefs and can be toggled by buttons; otherwise the panel starts
 * visible.
 */
using UnityEngine;
using TMPro;

public class DebugConsole : MonoBehaviour
{
	public TextMeshProUGUI TextMesh;
	public UnityEngine.UI.Image Background;
	public bool ConsoleEnabled = false;
	/// <summary>
	/// Static, so the level is shared by every console. At 1, stack traces follow each new message.
	/// </summary>
	public static int ConsoleLevel;
	private const int maxConsoleLevel = 1;
	public int MaxLength = 300;
	public string lastMessage;

	public bool enableControlsAndPrefs = true;

	private void Awake()
	{
		Application.logMessageReceived += LogMessage;

		if (enableControlsAndPrefs)
		{
			ConsoleLevel = PPrefs.GetInt("ConsoleLevel", 0);
		}
	}

	private void Start()
	{
		if (enableControlsAndPrefs)
		{
			ConsoleEnabled = PPrefs.GetBool("ConsoleEnabled", false);
		}
		else
		{
			ConsoleEnabled = true;
		}

		TextMesh.gameObject.SetActive(ConsoleEnabled);
		Background.gameObject.SetActive(ConsoleEnabled);
	}

	void OnDestroy()
	{
		Application.logMessageReceived -= LogMessage;
	}

	// Update is called once per frame.
	public void Update()
	{
		if (enableControlsAndPrefs)
		{
			if (RW.Input.GetButtonDown("console"))
			{
				ConsoleEnabled = !ConsoleEnabled;

				TextMesh.gameObject.SetActive(ConsoleEnabled);
				Background.gameObject.SetActive(ConsoleEnabled);

				PPrefs.SetBool("ConsoleEnabled", ConsoleEnabled);
				PPrefs.Save();
			}

			if (RW.Input.GetButtonDown("consoleLevel"))
			{
				// Cycles 0, 1, 0. The Debug.Log below is itself received by LogMessage, so it
				// shows the new level on screen.
				ConsoleLevel += 1;

				if (ConsoleLevel > maxConsoleLevel)
				{
					ConsoleLevel = 0;
				}

				Debug.Log("Console Level: " + ConsoleLevel);

				PPrefs.SetInt("ConsoleLevel", ConsoleLevel);
				PPrefs.Save();
			}

			if (RW.Input.GetButtonDown("viewLogs"))
			{
				string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
				string pathToLogs = System.IO.Directory.GetParent(path) + @"\LocalLow\" + Application.companyName + @"\" + Application.productName;
				Debug.Log("Open AppData Logs Folder: " + pathToLogs);
				ExplorerWindow.Launch(pathToLogs);
			}
		}
	}

	public void LogMessage(string message, string stackTrace, LogType type)
	{
		// Wipes the whole panel once it passes MaxLength instead of trimming old lines. The check
		// runs before appending, so text can end up longer than MaxLength, and color tags count
		// toward the length.
		if (TextMesh.text.Length > MaxLength)
		{
			TextMesh.text = "";
		}

		// Consecutive identical messages, whatever their type, each add a trailing dot outside the
		// color tag: three equal logs show the message followed by " . .".
		if (message != lastMessage)
		{
			// New stuff!
			TextMesh.text += "\n";

			switch (type)
			{
				case LogType.Error: TextMesh.text += "<color=#ff0000>"; break;
				case LogType.Warning: TextMesh.text += "<color=#ffff00>"; break;
				case LogType.Assert: TextMesh.text += "<color=#0000ff>"; break;
				case LogType.Exception: TextMesh.text += "<color=#ff00ff>"; break;
				case LogType.Log: TextMesh.text += "<color=#00ffff>"; break;
				default: TextMesh.text += "<color=#00ff00>"; break;
			}

			TextMesh.text += message;

			if (ConsoleLevel >= maxConsoleLevel)
			{
				TextMesh.text += "\n" + stackTrace;
			}
			TextMesh.text += "</color>";
		}
		else
		{
			// Repeating...
			TextMesh.text += " .";
		}

		lastMessage = message;
	}
}
