/*
 * Passes each call straight to StandaloneFileBrowser and adds two helpers. OpenFolder reduces the
 * single-select folder dialog to one path or null. GetFilesOfTypes lists one folder, or its whole
 * tree, filtered by extension and sorted by name.
 */
using System;
using System.IO;
using System.Linq;
using SFB;

// The program's dialogs and file lists, over SFB's StandaloneFileBrowser.
public static class FileBrowser
{
	public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
	{
		return StandaloneFileBrowser.OpenFilePanel(title, directory, extension, multiselect);
	}

	public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
	{
		return StandaloneFileBrowser.OpenFilePanel(title, directory, extensions, multiselect);
	}

	public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
	{
		return StandaloneFileBrowser.SaveFilePanel(title, directory, defaultName, extension);
	}

	public static string[] OpenFolderPanel(string title, string directory, bool multiselect)
	{
		return StandaloneFileBrowser.OpenFolderPanel(title, directory, multiselect);
	}

	// The chosen folder, or null when cancelled.
	public static string OpenFolder(string title, string folder)
	{
		string[] paths = OpenFolderPanel(title, folder, false);
		// An empty array and an empty first path both count as cancelled.
		if (paths.Length == 0 || string.IsNullOrEmpty(paths[0]))
			return null;
		return paths[0];
	}

	// Files in folder whose extension is one of extensions ("*" takes all).
	public static string[] GetFilesOfTypes(string folder, string[] extensions, bool allDirectories = false)
	{
		// A "*" anywhere in the list turns filtering off entirely.
		bool all = extensions.Contains("*");
		SearchOption option = allDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
		// Extensions are compared with leading dots stripped and case ignored, so "mp4", ".MP4"
		// and "Mp4" all match "show.mp4". A file with no extension matches only an empty or "."
		// entry. Sorting with OrdinalIgnoreCase gives the same order on every platform.
		return Directory.GetFiles(folder, "*", option)
			.Where(file => all || extensions.Any(ext => string.Equals(Path.GetExtension(file).TrimStart('.'), ext.TrimStart('.'), StringComparison.OrdinalIgnoreCase)))
			.OrderBy(file => file, StringComparer.OrdinalIgnoreCase)
			.ToArray();
	}
}
