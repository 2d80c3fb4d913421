using UnityEngine;

// Where the settings folder is; Unity's PlayerPrefs remembers it between starts.
public class SettingsPath : MonoBehaviour
{
	public static string Path
	{
		get
		{
			string path = PlayerPrefs.GetString("SettingsPath", "Settings/");
			if (!path.EndsWith("/") && !path.EndsWith("\\"))
				path += "/";
			return path;
		}
	}

	public void SetSettingsFolder()
	{
		string folder = FileBrowser.OpenFolder("Locate Settings Folder", Path);
		if (folder == null)
			return;

		PlayerPrefs.SetString("SettingsPath", folder);
		PlayerPrefs.Save();
		Debug.Log("Settings folder: " + Path);
	}
}
