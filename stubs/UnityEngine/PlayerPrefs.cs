// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json in the working folder (read on first use, written by Save).
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static JObject data;
		static string path;

		static JObject Data
		{
			get
			{
				if (data == null)
				{
					path = Path.GetFullPath("PlayerPrefs.json");
					data = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
				}
				return data;
			}
		}

		internal static void Forget() => data = null;

		static JToken Get(string key, JTokenType type) => Data[key] is JValue v && v.Type == type ? v : null;

		public static string GetString(string key, string defaultValue = "") => (string)Get(key, JTokenType.String) ?? defaultValue;
		public static void SetString(string key, string value) => Data[key] = value;
		public static void DeleteAll() => Data.RemoveAll();

		/// <summary>
		/// Only this call writes the file to disk; Unity also saves preferences when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			if (data != null) File.WriteAllText(path, data.ToString());
		}
	}
}
