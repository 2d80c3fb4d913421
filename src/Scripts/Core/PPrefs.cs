/*
 * Keeps preferences as one JObject in memory, loaded from the settings folder on first use. The
 * typed getters and setters convert through one serializer built from Serializer.Settings. Setters
 * change only memory, and Save writes the object back to the path it was loaded from.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// The program's preferences: one JSON object in Paths.Settings + "Settings.cf".
public static class PPrefs
{
	static JObject values;
	static string loadedPath;
	static readonly JsonSerializer serializer = JsonSerializer.Create(Serializer.Settings);

	// Loaded on first use, and again when the settings folder changes.
	static JObject Values
	{
		get
		{
			string path = System.IO.Path.GetFullPath(Paths.Settings + "Settings.cf");
			// Paths are compared in full form. If the settings folder changes, the object is
			// reloaded and unsaved values are dropped.
			if (values == null || path != loadedPath)
				Load(path);
			return values;
		}
	}

	static void Load(string path)
	{
		loadedPath = path;
		values = new JObject();
		if (System.IO.File.Exists(path))
			values = JsonConvert.DeserializeObject<JObject>(Serializer.ReadTextFile(path), Serializer.Settings) ?? values;
	}

	static T Get<T>(string key, T defaultValue)
	{
		JToken token = Values[key];
		// Only an absent key returns the default.
		return token == null ? defaultValue : token.ToObject<T>(serializer);
	}

	static void Set(string key, object value)
	{
		Values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
	}

	public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
	public static void SetString(string key, string value) { Set(key, value); }

	public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
	public static void SetInt(string key, int value) { Set(key, value); }

	public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
	public static void SetFloat(string key, float value) { Set(key, value); }

	public static bool GetBool(string key, bool defaultValue = false) { return Get(key, defaultValue); }
	public static void SetBool(string key, bool value) { Set(key, value); }

	public static T GetJSON<T>(string key, T defaultValue) { return Get(key, defaultValue); }
	public static void SetJSON(string key, object value) { Set(key, value); }

	public static void Save()
	{
		JObject current = Values;
		Serializer.WriteTextFile(loadedPath, current.ToString(Formatting.Indented));
	}

	public static void DeleteAll()
	{
		values = new JObject();
		// Starts a fresh empty object for the current path and writes it at once.
		loadedPath = System.IO.Path.GetFullPath(Paths.Settings + "Settings.cf");
		Save();
	}
}
