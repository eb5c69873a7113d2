// Stand-in for Easy Save 3: keys saved in JSON files in the data folder (key -> {"__type", "value"}), read-only from Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ES3Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
	public enum Location
	{
		File,
		Resources
	}

	private static readonly Dictionary<string, JObject> s_files = new Dictionary<string, JObject>();

	static ES3()
	{
		Simulation.Resetting += () => s_files.Clear();
	}

	public static void Save<T>(string key, T value) => Store(key, value, new ES3Settings());

	public static void Save<T>(string key, T value, string filePath) => Store(key, value, new ES3Settings(filePath, null));

	public static T Load<T>(string key) => Read<T>(key, new ES3Settings(), false, default);

	public static T Load<T>(string key, string filePath) => Read<T>(key, new ES3Settings(filePath, null), false, default);

	public static T Load<T>(string key, T defaultValue) => Read(key, new ES3Settings(), true, defaultValue);

	public static T Load<T>(string key, string filePath, ES3Settings settings) => Read<T>(key, new ES3Settings(filePath, settings), false, default);

	public static bool KeyExists(string key) => GetFile(new ES3Settings())?.ContainsKey(key) == true;

	public static bool FileExists(string filePath) => GetFile(new ES3Settings(filePath, null)) != null;

	public static void DeleteKey(string key)
	{
		var settings = new ES3Settings();
		JObject file = GetFile(settings);
		if (file != null && file.Remove(key))
		{
			WriteFile(settings, file);
		}
	}

	private static void Store<T>(string key, T value, ES3Settings settings)
	{
		if (settings.location == Location.Resources)
		{
			throw new NotSupportedException("Cannot save to Resources: it is read-only at runtime.");
		}
		Type type = value?.GetType() ?? typeof(T);
		JObject file = GetFile(settings) ?? new JObject();
		file[key] = new JObject
		{
			["__type"] = Regex.Replace(type.AssemblyQualifiedName, @", (Version|Culture|PublicKeyToken)=[^,\]]+", ""),
			["value"] = ES3Json.ToToken(value, type)
		};
		s_files[settings.FullPath] = file;
		WriteFile(settings, file);
	}

	private static T Read<T>(string key, ES3Settings settings, bool hasDefault, T defaultValue)
	{
		JObject file = GetFile(settings);
		if (file == null)
		{
			return hasDefault ? defaultValue : throw new FileNotFoundException($"File \"{settings.FullPath}\" could not be found.", settings.FullPath);
		}
		if (!file.TryGetValue(key, out JToken entry))
		{
			return hasDefault ? defaultValue : throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{settings.FullPath}\".");
		}
		Type type = typeof(T);
		JToken value = entry;
		if (entry is JObject wrapper && wrapper.ContainsKey("value") && wrapper.Properties().All(p => p.Name == "value" || p.Name == "__type"))
		{
			value = wrapper["value"];
			Type stored = wrapper["__type"] is JValue name ? FindType((string)name) : null;
			if (stored != null && type.IsAssignableFrom(stored))
			{
				type = stored;
			}
		}
		return (T)ES3Json.FromToken(value, type);
	}

	private static Type FindType(string name)
	{
		return Type.GetType(name, a => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(l => l.GetName().Name == a.Name), null, false);
	}

	private static JObject GetFile(ES3Settings settings)
	{
		string path = settings.FullPath;
		if (!s_files.TryGetValue(path, out JObject file) && File.Exists(path))
		{
			file = JObject.Parse(File.ReadAllText(path));
			s_files[path] = file;
		}
		return file;
	}

	private static void WriteFile(ES3Settings settings, JObject file)
	{
		string path = settings.FullPath;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, file.ToString(Formatting.Indented));
	}
}

public class ES3Settings
{
	public ES3.Location location = ES3.Location.File;
	internal string _path = "SaveFile.es3";

	public ES3Settings()
	{
	}

	internal ES3Settings(string path, ES3Settings settings)
	{
		_path = path;
		location = settings?.location ?? ES3.Location.File;
	}

	internal string FullPath => location == ES3.Location.Resources
		? Path.GetFullPath(Path.Combine(Simulation.ResourcesPath, _path))
		: Path.GetFullPath(Path.Combine(Application.persistentDataPath, _path));
}

/// Writes the named properties of one object (an ES3ObjectType's WriteObject).
public class ES3Writer
{
	internal readonly JObject _object = new JObject();

	internal ES3Writer()
	{
	}

	public void WriteProperty(string name, object value) => _object[name] = ES3Json.ToToken(value, value?.GetType() ?? typeof(object));

	public void WriteProperty(string name, object value, ES3Type type) => _object[name] = ES3Json.ToToken(value, value?.GetType() ?? typeof(object), type);

	public void WritePrivateField(string name, object objectContainingField)
	{
		FieldInfo field = ES3Json.FindField(objectContainingField.GetType(), name);
		_object[name] = ES3Json.ToToken(field.GetValue(objectContainingField), field.FieldType);
	}
}

/// Reads the named properties of one object (an ES3ObjectType's ReadObject): Properties walks the names, Read reads the current one.
public class ES3Reader
{
	private readonly JObject _object;
	private string _current;

	internal ES3Reader(JObject obj)
	{
		_object = obj;
	}

	public IEnumerable<string> Properties
	{
		get
		{
			foreach (string name in _object.Properties().Select(p => p.Name).ToList())
			{
				_current = name;
				yield return name;
			}
			_current = null;
		}
	}

	public T Read<T>() => (T)ES3Json.FromToken(Current, typeof(T));

	public T Read<T>(ES3Type type) => (T)ES3Json.FromToken(Current, typeof(T), type);

	public void Skip()
	{
	}

	public void SetPrivateField(string name, object value, object objectContainingField)
	{
		ES3Json.FindField(objectContainingField.GetType(), name).SetValue(objectContainingField, value);
	}

	private JToken Current => _current != null ? _object[_current] : throw new InvalidOperationException("No property is being read: use Read inside a loop over Properties.");
}
