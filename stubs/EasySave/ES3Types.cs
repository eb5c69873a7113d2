// Stand-in for Easy Save 3: the type serializers (ES3Type kinds, built-in int/string/bool) and the registry that finds them by type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace ES3Types
{
	public abstract class ES3Type
	{
		internal readonly Type _type;

		protected ES3Type(Type type)
		{
			_type = type;
			ES3Internal.ES3TypeMgr.Add(type, this);
		}

		internal abstract JToken WriteToken(object obj);

		internal abstract object ReadToken<T>(JToken token);
	}

	public abstract class ES3ObjectType : ES3Type
	{
		protected ES3ObjectType(Type type) : base(type)
		{
		}

		protected abstract void WriteObject(object obj, ES3Writer writer);

		protected abstract object ReadObject<T>(ES3Reader reader);

		protected abstract void ReadObject<T>(ES3Reader reader, object obj);

		internal override JToken WriteToken(object obj)
		{
			var writer = new ES3Writer();
			WriteObject(obj, writer);
			return writer._object;
		}

		internal override object ReadToken<T>(JToken token)
		{
			if (token.Type == JTokenType.Null)
			{
				return null;
			}
			return ReadObject<T>(new ES3Reader((JObject)token));
		}
	}

	public class ES3ArrayType : ES3Type
	{
		private readonly ES3Type _elementType;

		public ES3ArrayType(Type type, ES3Type elementType) : base(type)
		{
			_elementType = elementType;
		}

		internal override JToken WriteToken(object obj)
		{
			Type element = _type.GetElementType();
			return new JArray(((Array)obj).Cast<object>().Select(e => ES3Json.ToToken(e, element, _elementType)));
		}

		internal override object ReadToken<T>(JToken token)
		{
			if (token.Type == JTokenType.Null)
			{
				return null;
			}
			Type element = _type.GetElementType();
			var items = (JArray)token;
			Array array = Array.CreateInstance(element, items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				array.SetValue(ES3Json.FromToken(items[i], element, _elementType), i);
			}
			return array;
		}
	}

	public class ES3Type_int : ES3Type
	{
		public static ES3Type Instance = new ES3Type_int();

		public ES3Type_int() : base(typeof(int))
		{
		}

		internal override JToken WriteToken(object obj) => new JValue((int)obj);

		internal override object ReadToken<T>(JToken token) => token.ToObject<int>();
	}

	public class ES3Type_string : ES3Type
	{
		public static ES3Type Instance = new ES3Type_string();

		public ES3Type_string() : base(typeof(string))
		{
		}

		internal override JToken WriteToken(object obj) => new JValue((string)obj);

		internal override object ReadToken<T>(JToken token) => token.Type == JTokenType.Null ? null : token.ToObject<string>();
	}

	public class ES3Type_bool : ES3Type
	{
		public static ES3Type Instance = new ES3Type_bool();

		public ES3Type_bool() : base(typeof(bool))
		{
		}

		internal override JToken WriteToken(object obj) => new JValue((bool)obj);

		internal override object ReadToken<T>(JToken token) => token.ToObject<bool>();
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ES3PropertiesAttribute : Attribute
	{
		internal readonly string[] _members;

		public ES3PropertiesAttribute(params string[] members) => _members = members;
	}
}

namespace ES3Internal
{
	using ES3Types;

	/// Finds the ES3Type for a type: every ES3Type registers itself when constructed; the loaded
	/// assemblies are scanned once each for ES3Type classes, which are then built (element types before array types).
	public static class ES3TypeMgr
	{
		private static readonly Dictionary<Type, ES3Type> s_types = new Dictionary<Type, ES3Type>();
		private static readonly HashSet<Assembly> s_scanned = new HashSet<Assembly>();

		internal static void Add(Type type, ES3Type es3Type)
		{
			lock (s_types)
			{
				s_types[type] = es3Type;
			}
		}

		internal static ES3Type Get(Type type)
		{
			ScanAssemblies();
			lock (s_types)
			{
				return s_types.TryGetValue(type, out ES3Type found) ? found : null;
			}
		}

		private static void ScanAssemblies()
		{
			Assembly[] assemblies;
			lock (s_scanned)
			{
				assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => s_scanned.Add(a)).ToArray();
			}
			var found = new List<Type>();
			foreach (Assembly assembly in assemblies.Where(UsesStubs))
			{
				found.AddRange(ES2TypeManager.LoadableTypes(assembly).Where(t => typeof(ES3Type).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters));
			}
			foreach (Type type in found.OrderBy(t => typeof(ES3ArrayType).IsAssignableFrom(t) ? 1 : 0))
			{
				FieldInfo instance = type.GetField("Instance", BindingFlags.Public | BindingFlags.Static);
				if (instance != null && instance.GetValue(null) != null)
				{
					continue;
				}
				if (type.GetConstructor(Type.EmptyTypes) != null)
				{
					Activator.CreateInstance(type);
				}
			}
		}

		internal static bool UsesStubs(Assembly assembly)
		{
			Assembly stubs = typeof(ES3Type).Assembly;
			if (assembly == stubs)
			{
				return true;
			}
			if (assembly.IsDynamic)
			{
				return false;
			}
			string name = stubs.GetName().Name;
			return assembly.GetReferencedAssemblies().Any(r => r.Name == name);
		}
	}
}
