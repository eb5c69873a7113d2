// Stand-in for Easy Save 2: tagged values in binary files in the data folder ("file?tag=name"), through ES2Type serializers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

/// A file is a sequence of entries: tag (string), length (int), value bytes. An identifier without a tag names a one-value file.
public static class ES2
{
	public static bool Exists(string identifier) => Exists(identifier, null);

	/// <summary>
	/// settings is ignored here: every identifier names a file under
	/// Application.persistentDataPath. In Easy Save 2, ES2Settings can choose another save
	/// location, such as PlayerPrefs.
	/// </summary>
	public static bool Exists(string identifier, ES2Settings settings)
	{
		Parse(identifier, out string path, out string tag);
		return File.Exists(path) && (tag == null || ReadEntries(path).ContainsKey(tag));
	}

	public static T Load<T>(string identifier) => Load<T>(identifier, null);

	/// <summary>
	/// As in Exists, settings is ignored and the value is always read from the file on disk.
	/// </summary>
	public static T Load<T>(string identifier, ES2Settings settings)
	{
		Parse(identifier, out string path, out string tag);
		using (ES2Reader reader = ES2Reader.Create(path))
		{
			return tag == null ? reader.ReadFirst<T>() : reader.Read<T>(tag);
		}
	}

	/// <summary>
	/// settings is ignored here too, so only the file under persistentDataPath is touched.
	/// </summary>
	public static void Delete(string identifier, ES2Settings settings)
	{
		Parse(identifier, out string path, out string tag);
		if (tag == null)
		{
			File.Delete(path);
		}
		else if (File.Exists(path))
		{
			Dictionary<string, byte[]> entries = ReadEntries(path);
			if (entries.Remove(tag))
			{
				WriteEntries(path, entries);
			}
		}
	}

	/// Writes a value (used by the host and tests to create legacy saves).
	public static void Save<T>(T data, string identifier)
	{
		Parse(identifier, out string path, out string tag);
		Dictionary<string, byte[]> entries = tag != null && File.Exists(path) ? ReadEntries(path) : new Dictionary<string, byte[]>();
		var writer = new ES2Writer();
		writer.Write(data);
		entries[tag ?? string.Empty] = ((MemoryStream)writer.writer.BaseStream).ToArray();
		WriteEntries(path, entries);
	}

	private static void Parse(string identifier, out string path, out string tag)
	{
		int query = identifier.IndexOf("?tag=", StringComparison.Ordinal);
		tag = query < 0 ? null : identifier.Substring(query + 5);
		path = Path.Combine(Application.persistentDataPath, query < 0 ? identifier : identifier.Substring(0, query));
	}

	internal static Dictionary<string, byte[]> ReadEntries(string path)
	{
		var entries = new Dictionary<string, byte[]>();
		using (var reader = new BinaryReader(File.OpenRead(path), Encoding.UTF8))
		{
			while (reader.BaseStream.Position < reader.BaseStream.Length)
			{
				string tag = reader.ReadString();
				entries[tag] = reader.ReadBytes(reader.ReadInt32());
			}
		}
		return entries;
	}

	private static void WriteEntries(string path, Dictionary<string, byte[]> entries)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (var writer = new BinaryWriter(File.Create(path), Encoding.UTF8))
		{
			foreach (KeyValuePair<string, byte[]> entry in entries)
			{
				writer.Write(entry.Key);
				writer.Write(entry.Value.Length);
				writer.Write(entry.Value);
			}
		}
	}
}

public class ES2Settings
{
	public enum SaveLocation
	{
		File
	}

	internal readonly SaveLocation _location;

	public ES2Settings(SaveLocation saveLocation) => _location = saveLocation;
}

public abstract class ES2Type
{
	public Type type;
	public byte key;
	public int hash;

	protected ES2Type(Type type)
	{
		this.type = type;
		hash = ES2TypeManager.Hash(type);
	}

	public abstract void Write(object data, ES2Writer writer);

	public abstract object Read(ES2Reader reader);

	public virtual void Read(ES2Reader reader, object c) => throw new NotSupportedException($"{GetType().Name} cannot load into an existing object.");

	protected T GetOrCreate<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();
}

public sealed class ES2_float : ES2Type
{
	public ES2_float() : base(typeof(float))
	{
	}

	public override void Write(object data, ES2Writer writer) => writer.writer.Write((float)data);

	public override object Read(ES2Reader reader) => reader.reader.ReadSingle();
}

/// Finds ES2Type classes in the loaded assemblies (scanned once each) by the type they handle or by their hash.
public static class ES2TypeManager
{
	private static readonly Dictionary<Type, ES2Type> s_byType = new Dictionary<Type, ES2Type>();
	private static readonly Dictionary<int, ES2Type> s_byHash = new Dictionary<int, ES2Type>();
	private static readonly HashSet<Assembly> s_scanned = new HashSet<Assembly>();

	public static ES2Type GetES2Type(Type type)
	{
		Scan();
		return s_byType.TryGetValue(type, out ES2Type found) ? found : null;
	}

	public static ES2Type GetES2Type(int hash)
	{
		Scan();
		return s_byHash.TryGetValue(hash, out ES2Type found) ? found : null;
	}

	internal static int Hash(Type type)
	{
		unchecked
		{
			int hash = (int)2166136261;
			foreach (char c in type.FullName ?? type.Name)
			{
				hash = (hash ^ c) * 16777619;
			}
			return hash;
		}
	}

	internal static IEnumerable<Type> LoadableTypes(Assembly assembly)
	{
		try
		{
			return assembly.GetTypes();
		}
		catch (ReflectionTypeLoadException e)
		{
			return e.Types.Where(t => t != null);
		}
	}

	private static void Scan()
	{
		lock (s_scanned)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => s_scanned.Add(a) && ES3Internal.ES3TypeMgr.UsesStubs(a)))
			{
				foreach (Type t in LoadableTypes(assembly).Where(t => typeof(ES2Type).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
				{
					var es2Type = (ES2Type)Activator.CreateInstance(t);
					s_byType[es2Type.type] = es2Type;
					s_byHash[es2Type.hash] = es2Type;
				}
			}
		}
	}
}

/// Writes values in sequence: primitives raw, strings and other references after a presence flag, enums as int,
/// arrays and collections as count + items, types with an ES2Type through it, anything else as its JSON text.
public sealed class ES2Writer
{
	public BinaryWriter writer = new BinaryWriter(new MemoryStream(), Encoding.UTF8);

	internal ES2Writer()
	{
	}

	public void Write<T>(T param) => WriteValue(param, typeof(T));

	public void Write<T>(T[] param)
	{
		writer.Write(param?.Length ?? -1);
		foreach (T item in param ?? new T[0])
		{
			WriteValue(item, typeof(T));
		}
	}

	public void Write<TKey, TValue>(Dictionary<TKey, TValue> param)
	{
		writer.Write(param?.Count ?? -1);
		foreach (KeyValuePair<TKey, TValue> pair in param ?? new Dictionary<TKey, TValue>())
		{
			WriteValue(pair.Key, typeof(TKey));
			WriteValue(pair.Value, typeof(TValue));
		}
	}

	private void WriteValue(object value, Type type)
	{
		switch (value)
		{
			case bool b: writer.Write(b); return;
			case byte b: writer.Write(b); return;
			case sbyte b: writer.Write(b); return;
			case short s: writer.Write(s); return;
			case ushort s: writer.Write(s); return;
			case int i: writer.Write(i); return;
			case uint i: writer.Write(i); return;
			case long l: writer.Write(l); return;
			case ulong l: writer.Write(l); return;
			case float f: writer.Write(f); return;
			case double d: writer.Write(d); return;
			case decimal d: writer.Write(d); return;
			case char c: writer.Write(c); return;
			case Enum e: writer.Write(Convert.ToInt32(e)); return;
		}
		Type t = value?.GetType() ?? type;
		if (!t.IsValueType)
		{
			writer.Write(value != null);
			if (value == null)
			{
				return;
			}
		}
		ES2Type es2Type = ES2TypeManager.GetES2Type(t);
		if (es2Type != null)
		{
			es2Type.Write(value, this);
		}
		else if (value is string s)
		{
			writer.Write(s);
		}
		else if (value is UnityEngine.Object)
		{
			// Scene objects without an ES2Type are not stored.
		}
		else if (value is IDictionary dictionary)
		{
			Type[] args = t.GetInterfaces().Append(t).First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)).GetGenericArguments();
			writer.Write(dictionary.Count);
			foreach (DictionaryEntry entry in dictionary)
			{
				WriteValue(entry.Key, args[0]);
				WriteValue(entry.Value, args[1]);
			}
		}
		else if (value is IList list)
		{
			Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments().FirstOrDefault() ?? typeof(object);
			writer.Write(list.Count);
			foreach (object element in list)
			{
				WriteValue(element, item);
			}
		}
		else
		{
			writer.Write(ES3Json.ToToken(value, t).ToString(Formatting.None));
		}
	}
}

/// Reads what ES2Writer wrote, in the same order; Read<T>(tag) jumps to a tagged value of the file.
public sealed class ES2Reader : IDisposable
{
	public BinaryReader reader;
	private readonly Dictionary<string, long> _offsets = new Dictionary<string, long>();

	private ES2Reader(string path)
	{
		var stream = new MemoryStream(File.ReadAllBytes(path));
		reader = new BinaryReader(stream, Encoding.UTF8);
		while (stream.Position < stream.Length)
		{
			string tag = reader.ReadString();
			int length = reader.ReadInt32();
			_offsets[tag] = stream.Position;
			stream.Position += length;
		}
	}

	public static ES2Reader Create(string identifier)
	{
		string path = Path.Combine(Application.persistentDataPath, identifier);
		if (!File.Exists(path))
		{
			throw new FileNotFoundException($"Could not load from \"{identifier}\": the file does not exist.", path);
		}
		return new ES2Reader(path);
	}

	public T Read<T>(string tag)
	{
		if (!_offsets.TryGetValue(tag, out long offset))
		{
			throw new KeyNotFoundException($"Tag \"{tag}\" was not found in this file.");
		}
		reader.BaseStream.Position = offset;
		return Read<T>();
	}

	internal T ReadFirst<T>() => Read<T>(_offsets.ContainsKey(string.Empty) || _offsets.Count == 0 ? string.Empty : _offsets.Keys.First());

	public T Read<T>() => (T)ReadValue(typeof(T), null);

	public void Read<T>(ES2Type type, object c)
	{
		if (reader.ReadBoolean())
		{
			type.Read(this, c);
		}
	}

	public T[] ReadArray<T>() => ReadArray<T>(null);

	public T[] ReadArray<T>(ES2Type type)
	{
		int count = reader.ReadInt32();
		if (count < 0)
		{
			return null;
		}
		var array = new T[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = (T)ReadValue(typeof(T), type);
		}
		return array;
	}

	public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>()
	{
		int count = reader.ReadInt32();
		if (count < 0)
		{
			return null;
		}
		var dictionary = new Dictionary<TKey, TValue>();
		for (int i = 0; i < count; i++)
		{
			var key = (TKey)ReadValue(typeof(TKey), null);
			dictionary[key] = (TValue)ReadValue(typeof(TValue), null);
		}
		return dictionary;
	}

	public void Dispose() => reader.Dispose();

	private object ReadValue(Type t, ES2Type es2Type)
	{
		if (t.IsEnum)
		{
			return Enum.ToObject(t, reader.ReadInt32());
		}
		switch (Type.GetTypeCode(t))
		{
			case TypeCode.Boolean: return reader.ReadBoolean();
			case TypeCode.Byte: return reader.ReadByte();
			case TypeCode.SByte: return reader.ReadSByte();
			case TypeCode.Int16: return reader.ReadInt16();
			case TypeCode.UInt16: return reader.ReadUInt16();
			case TypeCode.Int32: return reader.ReadInt32();
			case TypeCode.UInt32: return reader.ReadUInt32();
			case TypeCode.Int64: return reader.ReadInt64();
			case TypeCode.UInt64: return reader.ReadUInt64();
			case TypeCode.Single: return reader.ReadSingle();
			case TypeCode.Double: return reader.ReadDouble();
			case TypeCode.Decimal: return reader.ReadDecimal();
			case TypeCode.Char: return reader.ReadChar();
		}
		if (!t.IsValueType && !reader.ReadBoolean())
		{
			return null;
		}
		es2Type ??= ES2TypeManager.GetES2Type(t);
		if (es2Type != null)
		{
			return es2Type.Read(this);
		}
		if (t == typeof(string))
		{
			return reader.ReadString();
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(t))
		{
			return null;
		}
		if (typeof(IDictionary).IsAssignableFrom(t))
		{
			Type[] args = t.GetInterfaces().Append(t).First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)).GetGenericArguments();
			var dictionary = (IDictionary)Activator.CreateInstance(t);
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				object key = ReadValue(args[0], null);
				dictionary[key] = ReadValue(args[1], null);
			}
			return dictionary;
		}
		if (typeof(IList).IsAssignableFrom(t))
		{
			Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments().FirstOrDefault() ?? typeof(object);
			int count = reader.ReadInt32();
			IList list = t.IsArray ? Array.CreateInstance(item, count) : (IList)Activator.CreateInstance(t);
			for (int i = 0; i < count; i++)
			{
				object element = ReadValue(item, null);
				if (t.IsArray)
				{
					list[i] = element;
				}
				else
				{
					list.Add(element);
				}
			}
			return list;
		}
		return ES3Json.FromToken(Newtonsoft.Json.Linq.JToken.Parse(reader.ReadString()), t);
	}
}
