// Stand-in for Firebase Realtime Database: one JSON tree kept in "firebase-database.json" in the data folder, like a server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
	public class FirebaseDatabase
	{
		private static readonly object _lock = new object();

		private FirebaseDatabase()
		{
		}

		// Every database URL reaches the same local tree.
		public static FirebaseDatabase GetInstance(string url)
		{
			return new FirebaseDatabase();
		}

		public static FirebaseDatabase DefaultInstance => new FirebaseDatabase();

		public DatabaseReference RootReference => new DatabaseReference(new string[0]);

		public DatabaseReference GetReference(string path)
		{
			return new DatabaseReference(DatabaseReference.Split(path));
		}

		private static string FilePath => Path.Combine(Application.persistentDataPath, "firebase-database.json");

		internal static JToken Read(string[] path)
		{
			lock (_lock)
			{
				var node = Load();
				foreach (var key in path)
				{
					node = (node as JObject)?[key];
				}
				return node;
			}
		}

		internal static void Write(string[] path, JToken value)
		{
			lock (_lock)
			{
				var root = Load();
				if (path.Length == 0)
				{
					root = value;
				}
				else
				{
					if (!(root is JObject))
					{
						root = new JObject();
					}
					var node = (JObject)root;
					for (int i = 0; i < path.Length - 1; i++)
					{
						if (!(node[path[i]] is JObject next))
						{
							next = new JObject();
							node[path[i]] = next;
						}
						node = next;
					}
					if (value == null)
					{
						node.Remove(path[path.Length - 1]);
					}
					else
					{
						node[path[path.Length - 1]] = value;
					}
				}
				root = Prune(root);
				if (root == null)
				{
					if (File.Exists(FilePath))
					{
						File.Delete(FilePath);
					}
				}
				else
				{
					Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
					File.WriteAllText(FilePath, root.ToString(Formatting.Indented));
				}
			}
		}

		// A read and write in one step, so no other write comes between them.
		internal static JToken Update(string[] path, Func<JToken, JToken> change)
		{
			lock (_lock)
			{
				Write(path, change(Read(path)));
				return Read(path);
			}
		}

		private static JToken Load()
		{
			if (!File.Exists(FilePath))
			{
				return null;
			}
			using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(FilePath))))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				return Normalize(JToken.ReadFrom(reader));
			}
		}

		// The database holds no arrays and no nulls: arrays become objects keyed by index.
		internal static JToken Normalize(JToken token)
		{
			switch (token?.Type)
			{
				case null:
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.Array:
					var fromArray = new JObject();
					var items = (JArray)token;
					for (int i = 0; i < items.Count; i++)
					{
						var item = Normalize(items[i]);
						if (item != null)
						{
							fromArray[i.ToString()] = item;
						}
					}
					return fromArray;
				case JTokenType.Object:
					var result = new JObject();
					foreach (var property in ((JObject)token).Properties())
					{
						var value = Normalize(property.Value);
						if (value != null)
						{
							result[property.Name] = value;
						}
					}
					return result;
				default:
					return token.DeepClone();
			}
		}

		// Empty objects do not exist in the database.
		private static JToken Prune(JToken token)
		{
			if (!(token is JObject obj))
			{
				return token;
			}
			foreach (var property in obj.Properties().ToList())
			{
				if (Prune(property.Value) == null)
				{
					property.Remove();
				}
			}
			return obj.Count == 0 ? null : obj;
		}
	}

	public class DatabaseReference
	{
		private readonly string[] _path;

		internal DatabaseReference(string[] path)
		{
			_path = path;
		}

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(_path.Concat(Split(pathString)).ToArray());
		}

		public Task SetValueAsync(object value)
		{
			try
			{
				FirebaseDatabase.Write(_path, FirebaseDatabase.Normalize(value == null ? null : JToken.FromObject(value)));
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(e);
			}
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			try
			{
				return Task.FromResult(new DataSnapshot(FirebaseDatabase.Read(_path)));
			}
			catch (Exception e)
			{
				return Task.FromException<DataSnapshot>(e);
			}
		}

		// The transaction runs once on the current value: the stand-in has no other writers to retry against.
		public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
		{
			try
			{
				return Task.FromResult(new DataSnapshot(FirebaseDatabase.Update(_path, current =>
				{
					object value = transaction(new MutableData(current)).Data.Value;
					return FirebaseDatabase.Normalize(value == null ? null : JToken.FromObject(value));
				})));
			}
			catch (Exception e)
			{
				return Task.FromException<DataSnapshot>(e);
			}
		}

		internal static string[] Split(string path)
		{
			return (path ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);
		}
	}

	public class DataSnapshot
	{
		private readonly JToken _token;

		internal DataSnapshot(JToken token)
		{
			_token = token;
		}

		/// Dictionary<string, object>, List<object> (for objects keyed 0..n), long, double, string, bool, or null when absent.
		public object Value => ToValue(_token);

		public string GetRawJsonValue()
		{
			return _token?.ToString(Formatting.None);
		}

		internal static object ToValue(JToken token)
		{
			switch (token?.Type)
			{
				case JTokenType.Object:
					var obj = (JObject)token;
					if (IsArrayLike(obj, out int max))
					{
						var list = new List<object>(new object[max + 1]);
						foreach (var property in obj.Properties())
						{
							list[int.Parse(property.Name)] = ToValue(property.Value);
						}
						return list;
					}
					return obj.Properties().ToDictionary(p => p.Name, p => ToValue(p.Value));
				case JTokenType.Integer:
					return token.Value<long>();
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.String:
					return token.Value<string>();
				case JTokenType.Boolean:
					return token.Value<bool>();
				default:
					return null;
			}
		}

		// Integer keys filling more than half of 0..max read back as a list, as Firebase does.
		private static bool IsArrayLike(JObject obj, out int max)
		{
			max = -1;
			foreach (var property in obj.Properties())
			{
				if (!int.TryParse(property.Name, out int index) || index < 0 || index.ToString() != property.Name)
				{
					return false;
				}
				max = Math.Max(max, index);
			}
			return obj.Count > 0 && max < 2 * obj.Count;
		}
	}

	public class MutableData
	{
		internal MutableData(JToken token)
		{
			Value = DataSnapshot.ToValue(token);
		}

		/// As DataSnapshot.Value; the value set is written when the transaction succeeds.
		public object Value { get; set; }
	}

	public class TransactionResult
	{
		private TransactionResult(MutableData data)
		{
			Data = data;
		}

		internal MutableData Data { get; }

		public static TransactionResult Success(MutableData resultData)
		{
			return new TransactionResult(resultData);
		}
	}
}
