using System;
using System.IO;

// A settings object kept as its own JSON file in the settings folder.
[Serializable]
public abstract class JSONSetting
{
	protected abstract string FileName { get; }

	protected T LoadCopy<T>() where T : JSONSetting
	{
		string path = Paths.Settings + FileName;
		if (!File.Exists(path))
			return null;
		return Serializer.DeserializeFromString<T>(Serializer.ReadTextFile(path));
	}

	public void Save()
	{
		Serializer.WriteTextFile(Paths.Settings + FileName, Serializer.SerializeToString(this));
	}
}
