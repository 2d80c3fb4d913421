/*
 * Runs explorer on Windows and xdg-open everywhere else, with the path in quotes as one argument.
 * On Windows, forward slashes are turned into backslashes first.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

// Opens a folder or file with the system's opener.
public static class ExplorerWindow
{
	public static void Launch(string path)
	{
		bool windows = Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
		string program = windows ? "explorer" : "xdg-open";
		if (windows)
			path = path.Replace('/', '\\');

		Debug.Log("Opening " + path);
		ProcessStartInfo info = new ProcessStartInfo(program, "\"" + path + "\"");
		info.UseShellExecute = false;
		Process.Start(info);
	}
}
