// Stand-in for UnityEngine's Android JNI bridge: records every call; the visible display frame answers the full screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// Stand-in only: the calls made, as "class.method(arg, ...)", e.g. the share intent's putExtra and startActivity.
		public static readonly List<string> Calls = new List<string>();

		private readonly string _className;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
			Record("<init>", args);
		}

		private protected AndroidJavaObject(string className, bool _) => _className = className;

		public void Call(string methodName, params object[] args) => Record(methodName, args);

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Record(methodName, args);
			return Answer<ReturnType>(methodName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Record(methodName, args);
			return Answer<ReturnType>(methodName);
		}

		public FieldType Get<FieldType>(string fieldName) => Answer<FieldType>(fieldName);

		public FieldType GetStatic<FieldType>(string fieldName) => Answer<FieldType>(fieldName);

		public void Dispose()
		{
		}

		public override string ToString() => _className;

		private void Record(string method, object[] args) => Calls.Add($"{_className}.{method}({string.Join(", ", args.Select(a => a?.ToString() ?? "null"))})");

		private T Answer<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(name, false);
			}
			if (typeof(T) == typeof(string))
			{
				return (T)(object)$"{_className}.{name}";
			}
			if (typeof(T) == typeof(int) && _className == "android.graphics.Rect")
			{
				return (T)(object)(name == "height" ? Screen.height : name == "width" ? Screen.width : 0);
			}
			// Other types answer default here; in Unity the value comes from the Java side.
			return default;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, false)
		{
		}
	}
}
