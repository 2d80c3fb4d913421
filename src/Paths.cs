/*
 * Holds the saved video root folders and channel folder patterns on a static instance set in
 * Awake. Both lists, and the file dialog extension filters, are loaded from PPrefs with defaults.
 * Static accessors return the live lists, and each add or replace call edits the list in place and
 * saves it as JSON. IsFullPath checks whether a string is an absolute path with a real drive or
 * share root.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using SFB;

public class Paths : MonoBehaviour {

	private List<string> customRoots = new List<string>();

	[SerializeField]
	private List<string> channelFolders = new List<string>();

	private static Paths current;
	public static ExtensionFilter[] Extensions;

	void Awake(){
		current = this;

		customRoots = LoadStringList("RootFolders", new List<string>{"C:/"});
		channelFolders = LoadStringList("ChannelFolders", new List<string>{"?/", "?/Channels/*"});

		ExtensionFilter[] defExtensions = new[] {
			new ExtensionFilter("Video Files", "avi", "mkv", "mpg", "mp4", "wmv", "flv", "webm", "mov", "ogg", "vob", "divx", "m4v", "m2ts", "rm", "rmvb", "mpeg", "ts"),
			new ExtensionFilter("Audio Files", "mp3", "flac", "wav", "ogg", "wma", "m4a"),
			new ExtensionFilter("All Files", "*"),
		};

		Extensions = PPrefs.GetJSON<ExtensionFilter[]>("Extensions", defExtensions);
	}

	public static List<string> CustomRoots {
		get {
			return current.customRoots;
		}
	}

	/// <summary>
	/// Replaces the roots with "A:/Root/" through "Z:/Root/", 26 entries in all, without saving
	/// them.
	/// </summary>
	public void GenerateWindowsRoots(){
		customRoots.Clear();
		string driveLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		foreach(char letter in driveLetters.ToCharArray()){
			customRoots.Add(letter.ToString() + ":/Root/");
		}
	}

	public static List<string> Roots {
		get {
			return CustomRoots;
		}

	}

	/// <summary>
	/// Appends without checking for duplicates, then saves the whole list.
	/// </summary>
	public static void AddVideoRoot(string root){
		current.customRoots.Add(root);
		SaveStringList("RootFolders", current.customRoots);
	}

	/// <summary>
	/// A cancelled dialog, meaning a null or empty array, does nothing. Otherwise only the first
	/// folder is used, and a trailing backslash is added if missing, so "D:\Videos" becomes
	/// "D:\Videos\".
	/// </summary>
	public static void AddVideoRootMenu(){
		string[] paths = FileBrowser.OpenFolderPanel("Add Channels Folder", "", false);

		if(paths != null && paths.Length > 0){
			string path = paths[0];
				if(!path.EndsWith("\\"))
					path += "\\";

				AddVideoRoot(path);
				Debug.Log(path + ": " + path.Length);
		}
	}

	/// <summary>
	/// Copies the given paths into the existing list rather than swapping the list out, so
	/// references obtained through CustomRoots see the new contents.
	/// </summary>
	public static void ReplaceVideoRoots(List<string> roots){
		current.customRoots.Clear();
		foreach(string s in roots){
			current.customRoots.Add(s);
		}
		SaveStringList("RootFolders", current.customRoots);
	}

	public static string Settings {
		get {
			return SettingsPath.Path;
		}
	}

	private static void SaveStringList(string key, List<string> value){
		PPrefs.SetJSON(key, value);
		PPrefs.Save();
	}

	private static List<string> LoadStringList(string key, List<string> defaultValue){
		return PPrefs.GetJSON<List<string>>(key, defaultValue);
	}

	public static List<string> ChannelFolders {
		get {
			return current.channelFolders;
		}
	}

	public static void ReplaceChannelFolders(List<string> channelFolders){
		current.channelFolders.Clear();
		foreach(string s in channelFolders){
			current.channelFolders.Add(s);
		}

		SaveStringList("ChannelFolders", current.channelFolders);
	}

	/// <summary>
	/// Rejects blank strings, invalid path characters and relative paths. It also rejects a root
	/// that is only the separator. On Windows, "C:\Videos" passes, while "\Videos" and "Videos"
	/// fail.
	/// </summary>
	public static bool IsFullPath(string path) {
	    return
	        !string.IsNullOrWhiteSpace(path)
	        && path.IndexOfAny(Path.GetInvalidPathChars().ToArray()) == -1
	        && Path.IsPathRooted(path)
	        && !Path.GetPathRoot(path).Equals(Path.DirectorySeparatorChar.ToString());
	}


}
