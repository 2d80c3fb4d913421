// Stand-in for the Standalone File Browser: a dialog asks on the console and reads one line of standard input (paths split by |, empty cancels).
using System;
using System.Linq;

namespace SFB
{
	/// <summary>
	/// The directory and the filter are only printed, unlike the native dialog: any typed path
	/// comes back trimmed, whether or not it exists or matches the filter.
	/// </summary>
	public static class StandaloneFileBrowser
	{
		public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
		{
			return Ask("Open file", title, directory, extension, multiselect);
		}

		public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
		{
			return Ask("Open file", title, directory, Describe(extensions), multiselect);
		}

		public static string[] OpenFolderPanel(string title, string directory, bool multiselect)
		{
			return Ask("Open folder", title, directory, null, multiselect);
		}

		public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
		{
			string[] paths = Ask("Save file", title, directory, defaultName + (string.IsNullOrEmpty(extension) ? "" : "." + extension), false);
			return paths.Length == 0 ? "" : paths[0];
		}

		static string Describe(ExtensionFilter[] filters)
		{
			if (filters == null) return null;
			return string.Join("; ", filters.Select(f => f.Name + " (" + string.Join(",", f.Extensions ?? new string[0]) + ")"));
		}

		static string[] Ask(string kind, string title, string directory, string detail, bool multiselect)
		{
			Console.WriteLine("[" + kind + "] " + title + " in '" + directory + "'" + (string.IsNullOrEmpty(detail) ? "" : " [" + detail + "]")
				+ (multiselect ? ": paths split by |" : ": path") + ", empty line cancels");
			string line = Console.In.ReadLine();
			if (string.IsNullOrWhiteSpace(line)) return new string[0];
			string[] paths = line.Split('|').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
			return multiselect ? paths : paths.Take(1).ToArray();
		}
	}
}
