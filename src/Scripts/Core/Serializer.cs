/*
 * Newtonsoft JSON set up to follow Unity's field rules. The nested resolver picks the fields, and
 * the shared Settings apply that resolver to every call. The other methods are thin wrappers over
 * JsonConvert and File; GetStringType reads a "ClassType" entry without building the object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

public static class Serializer
{
	// Writes what Unity serializes: public and [SerializeField] instance fields, never properties.
	class UnityFieldResolver : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			List<MemberInfo> members = new List<MemberInfo>();
			HashSet<string> names = new HashSet<string>();
			// The engine's own classes (Object, Component, MonoBehaviour) add nothing.
			for (Type type = objectType; type != null && !IsEngineObjectType(type); type = type.BaseType)
			{
				List<MemberInfo> declared = new List<MemberInfo>();
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Readonly fields and NonSerialized fields are never written or read.
					if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly)
						continue;
					// A non-public field needs SerializeField. Because derived types are visited
					// first, names.Add keeps a derived field and drops a base field with the same
					// name.
					if ((field.IsPublic || field.IsDefined(typeof(UnityEngine.SerializeField), true)) && names.Add(field.Name))
						declared.Add(field);
				}
				// Base class fields come first, as Unity writes them.
				members.InsertRange(0, declared);
			}
			return members;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			// Clearing Ignored and forcing read and write lets each chosen field, private ones
			// included, round-trip whatever Newtonsoft's own attributes would say.
			property.Ignored = false;
			property.Readable = true;
			property.Writable = true;
			return property;
		}

		static bool IsEngineObjectType(Type type)
		{
			// Only UnityEngine classes stop the walk, so the program's own MonoBehaviour
			// subclasses still contribute their fields.
			return typeof(UnityEngine.Object).IsAssignableFrom(type) && type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
		}
	}

	/// <summary>
	/// Replace makes a loaded list take the place of a field's initial contents rather than be
	/// appended to it. With DateParseHandling None, date-like strings stay strings.
	/// </summary>
	public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
	{
		ContractResolver = new UnityFieldResolver(),
		ObjectCreationHandling = ObjectCreationHandling.Replace,
		DateParseHandling = DateParseHandling.None,
	};

	public static string SerializeToString(object obj, bool pretty = true)
	{
		return JsonConvert.SerializeObject(obj, pretty ? Formatting.Indented : Formatting.None, Settings);
	}

	public static T DeserializeFromString<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json, Settings);
	}

	public static void OverwriteFromString(string json, object target)
	{
		// Fills an existing object, so fields absent from the JSON keep their current values.
		JsonConvert.PopulateObject(json, target, Settings);
	}

	public static string GetStringType(string json)
	{
		// Gives null when there is no ClassType entry.
		return (string)JsonConvert.DeserializeObject<JObject>(json, Settings)["ClassType"];
	}

	public static string ReadTextFile(string path)
	{
		return File.ReadAllText(path);
	}

	public static void WriteTextFile(string path, string text)
	{
		string folder = Path.GetDirectoryName(path);
		// A bare file name has no folder part, so no directory is created for it.
		if (!string.IsNullOrEmpty(folder))
			Directory.CreateDirectory(folder);
		File.WriteAllText(path, text);
	}
}
