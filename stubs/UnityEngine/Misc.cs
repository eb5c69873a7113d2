// Stand-in for UnityEngine: attributes, Debug, Application, PlayerPrefs, Screen, Input, SystemInfo, JsonUtility, Resources and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header) => this.header = header;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;

		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;

		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) => m_Type2 = requiredComponent3;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
		public string fileName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public readonly string menuItem;

		public ContextMenu(string itemName) => menuItem = itemName;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) => componentMenu = menuName;

		public AddComponentMenu(string menuName, int order) : this(menuName) => componentOrder = order;

		public string componentMenu { get; }
		public int componentOrder { get; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}

	internal enum LogType
	{
		Error,
		Warning,
		Log
	}

	public static class Debug
	{
		/// Stand-in only: exceptions thrown by behaviours, coroutines and callbacks (and passed to LogException).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);

		public static void LogException(Exception exception) => LogException(exception, null);

		public static void LogException(Exception exception, Object context)
		{
			lock (Exceptions)
			{
				Exceptions.Add(exception);
			}
			Console.Error.WriteLine($"Exception: {exception}");
		}

		/// <summary>
		/// Only errors reach the console here; Log and LogWarning messages are dropped, whereas
		/// Unity writes every log type.
		/// </summary>
		private static void Write(LogType type, object message)
		{
			if (type == LogType.Error)
			{
				Console.Error.WriteLine($"{type}: {message}");
			}
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
		Hungarian = 18
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		private static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");

		/// Stand-in only: URLs passed to OpenURL.
		public static readonly List<string> OpenedUrls = new List<string>();

		/// Stand-in only: set by Quit().
		public static bool QuitRequested { get; private set; }

		public static string persistentDataPath => s_persistentDataPath;
		/// <summary>
		/// Platform, editor flag, system language and reachability are fixed values here; Unity
		/// reports the device the player runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// No browser or app is opened here and the URL is only recorded, whereas Unity hands it to
		/// the operating system.
		/// </summary>
		public static void OpenURL(string url) => OpenedUrls.Add(url);

		/// <summary>
		/// The process keeps running after this call; here live behaviours get OnApplicationQuit
		/// and a flag is set, whereas Unity ends the player.
		/// </summary>
		public static void Quit()
		{
			Player.Broadcast("OnApplicationQuit");
			QuitRequested = true;
		}

		internal static void Reset(string dataPath)
		{
			s_persistentDataPath = dataPath;
			Directory.CreateDirectory(dataPath);
			OpenedUrls.Clear();
			QuitRequested = false;
			targetFrameRate = -1;
		}
	}

	// Kept in PlayerPrefs.json in the data folder; every change is written at once. As in Unity, only the main thread may call it.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> s_values;

		private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		private static Dictionary<string, object> Values
		{
			get
			{
				if (Simulation.OffMainThread)
				{
					throw new InvalidOperationException("PlayerPrefs can only be called from the main thread.");
				}
				if (s_values == null)
				{
					Reload();
				}
				return s_values;
			}
		}

		internal static void Reload()
		{
			s_values = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
			{
				return;
			}
			foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
			{
				s_values[p.Name] = p.Value.Type switch
				{
					JTokenType.Integer => (object)p.Value.Value<int>(),
					_ => p.Value.Value<string>()
				};
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			var o = new JObject();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				o[kv.Key] = kv.Value switch
				{
					int i => new JValue(i),
					_ => new JValue((string)kv.Value)
				};
			}
			File.WriteAllText(FilePath, o.ToString());
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? string.Empty);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class Screen
	{
		private static int s_width = 1080;
		private static int s_height = 1920;
		private static ScreenOrientation s_orientation = ScreenOrientation.AutoRotation;

		public static int width => s_width;
		public static int height => s_height;
		/// <summary>
		/// Density is fixed at 440 and the safe area always covers the whole screen here; Unity
		/// reports the device's own values, including any inset safe area.
		/// </summary>
		public static float dpi => 440f;
		public static Rect safeArea => new Rect(0f, 0f, s_width, s_height);

		// A fixed orientation turns the screen at once; AutoRotation keeps the current size until the host rotates it.
		public static ScreenOrientation orientation
		{
			get => s_orientation;
			set
			{
				s_orientation = value;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if ((landscape && s_width < s_height) || (portrait && s_width > s_height))
				{
					(s_width, s_height) = (s_height, s_width);
				}
			}
		}

		// The host rotates the device with this (e.g. swapping width and height); a locked orientation stays.
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The fullscreen argument is ignored here, unlike Unity.
			s_width = width;
			s_height = height;
			orientation = s_orientation;
		}

		internal static void Reset()
		{
			s_width = 1080;
			s_height = 1920;
			s_orientation = ScreenOrientation.AutoRotation;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		private static Vector3 s_mousePosition;
		private static bool s_pressed;
		private static bool s_pendingDown;
		private static bool s_pendingUp;
		private static bool s_down;
		private static bool s_up;
		private static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition => s_mousePosition;

		/// <summary>
		/// Only button 0 is tracked, so any other button gives false here, whereas Unity also
		/// reports the secondary and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
		public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);

		/// Stand-in only: moves the pointer (screen pixels) and presses or releases the primary button; Down/Up show in the next frame.
		public static void SetMouse(Vector2 position, bool pressed)
		{
			s_mousePosition = new Vector3(position.x, position.y, 0f);
			if (pressed != s_pressed)
			{
				if (pressed)
				{
					s_pendingDown = true;
				}
				else
				{
					s_pendingUp = true;
				}
				s_pressed = pressed;
			}
		}

		/// Stand-in only: a key press seen by GetKeyDown during the next frame.
		public static void PressKey(KeyCode key) => s_pendingKeys.Add(key);

		internal static void BeginFrame()
		{
			s_down = s_pendingDown;
			s_up = s_pendingUp;
			s_pendingDown = false;
			s_pendingUp = false;
			s_keys.Clear();
			s_keys.UnionWith(s_pendingKeys);
			s_pendingKeys.Clear();
		}

		internal static void Reset()
		{
			s_mousePosition = Vector3.zero;
			s_pressed = s_pendingDown = s_pendingUp = s_down = s_up = false;
			s_pendingKeys.Clear();
			s_keys.Clear();
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Device details are fixed strings here; Unity reads them from the hardware and operating
		/// system.
		/// </summary>
		public static string deviceModel => "Stand-in Phone";
		public static string deviceName => "stand-in";
		public static DeviceType deviceType => DeviceType.Handheld;
		public static string operatingSystem => "Android OS 13 / API-33";
	}

	public static class JsonUtility
	{
		// Unity's rules: public or [SerializeField] instance fields, never properties.
		private sealed class FieldsOnlyResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Cloner.IsSerializableType(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType))
						{
							members.Add(f);
						}
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}
		}

		private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnlyResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore
		};

		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			return JsonConvert.DeserializeObject(json, type, s_settings);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] _bytes;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text) => _bytes = System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty);

		internal TextAsset(byte[] bytes) => _bytes = bytes;

		public string text => System.Text.Encoding.UTF8.GetString(_bytes);
		public byte[] bytes => _bytes;
		public override string ToString() => text;
	}

	// Reads the shipped src/Resources folder (Simulation.ResourcesPath); sprites and textures are blank placeholders.
	public static class Resources
	{
		private static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_cache.TryGetValue((path, systemTypeInstance), out Object cached) && cached)
			{
				return cached;
			}
			Object asset = Create(path, FindFile(path), systemTypeInstance);
			if (asset != null)
			{
				s_cache[(path, systemTypeInstance)] = asset;
			}
			return asset;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Simulation.ResourcesPath, path);
			if (!Directory.Exists(dir))
			{
				return Array.Empty<T>();
			}
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))
				.Distinct()
				.Select(Load<T>)
				.Where(a => a != null)
				.ToArray();
		}

		internal static void Reset() => s_cache.Clear();

		/// <summary>
		/// The returned operation is already done here, whereas Unity unloads unused assets over
		/// later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}

		private static string FindFile(string path)
		{
			string full = Path.Combine(Simulation.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string name = Path.GetFileName(full);
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name)
				.OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
		}

		private static Object Create(string path, string file, Type type)
		{
			string name = Path.GetFileName(path);
			// A sprite or texture is returned for any path here, even one with no file, whereas
			// Unity returns null when nothing is found at the path.
			if (type == typeof(Sprite))
			{
				return Sprite.Placeholder(name);
			}
			if (type == typeof(Texture2D))
			{
				return new Texture2D(2, 2) { name = name };
			}
			if (file != null && (type == typeof(TextAsset) || type == typeof(Object)))
			{
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
			return null;
		}
	}

	public static class WWW
	{
		public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
	}
}
