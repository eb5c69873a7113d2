using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using I2.Loc;
using LanvaRa.Common;
using TMPro;
using LanvaRa.UI;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>
	/// What the Unity editor did for a scene: objects, inspector values and references, buttons wired
	/// to their handlers.
	/// </summary>
	public static class SceneKit
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Components a scene holds once; a reference to one of these points at it.</summary>
		private static readonly Type[] SharedTypes =
		{
			typeof(UIWindow), typeof(UIManagerNew), typeof(CardEngine), typeof(CameraFit), typeof(Camera), typeof(Timer),
			typeof(TouchInput), typeof(DeckPositionManager), typeof(CardCreator), typeof(WinAnimationsManager), typeof(Canvas),
		};

		/// <summary>A root starts inactive, so nothing wakes before the scene is wired.</summary>
		public static GameObject Root(string name, params Type[] components)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			foreach (Type type in components)
			{
				go.AddComponent(type);
			}

			return go;
		}

		public static GameObject Child(Component parent, string name, params Type[] components)
		{
			return Child(parent.gameObject, name, components);
		}

		public static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name);
			if (parent.transform is RectTransform)
			{
				go.AddComponent<RectTransform>();
			}

			go.transform.SetParent(parent.transform, false);
			foreach (Type type in components)
			{
				go.AddComponent(type);
			}

			return go;
		}

		public static T Add<T>(GameObject parent, string name) where T : Component
		{
			return Child(parent, name, typeof(T)).GetComponent<T>();
		}

		public static void Set(object target, string field, object value)
		{
			FieldInfo info = Find(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
			if (value is IList list && !info.FieldType.IsInstanceOfType(value))
			{
				value = ToCollection(info.FieldType, list.Cast<object>());
			}

			info.SetValue(target, value);
		}

		public static T Get<T>(object target, string field)
		{
			return (T)Find(target.GetType(), field).GetValue(target);
		}

		/// <summary>A text that shows a term of the languages file.</summary>
		public static TextMeshProUGUI Label(GameObject parent, string name, string term)
		{
			GameObject label = Child(parent, name, typeof(TextMeshProUGUI), typeof(Localize));
			Set(label.GetComponent<Localize>(), "_term", term);
			return label.GetComponent<TextMeshProUGUI>();
		}

		/// <summary>Toggles of one choice: turning one on turns the others off.</summary>
		public static void Group(Component owner, params string[] fields)
		{
			var group = Get<Toggle>(owner, fields[0]).gameObject.AddComponent<ToggleGroup>();
			foreach (string field in fields)
			{
				Get<Toggle>(owner, field).group = group;
			}
		}

		/// <summary>A list or array field of fresh children, one for each name.</summary>
		public static void Many(Component owner, string field, params string[] names)
		{
			FieldInfo info = Find(owner.GetType(), field);
			Type element = info.FieldType.IsArray ? info.FieldType.GetElementType() : info.FieldType.GetGenericArguments()[0];
			Set(owner, field, names.Select(n => element == typeof(GameObject) ? (object)Child(owner, n) : Child(owner, n, element).GetComponent(element)).ToList());
		}

		/// <summary>Inspector values, in Unity's serialized form.</summary>
		public static void Values(object target, string json)
		{
			JsonUtility.FromJsonOverwrite(json, target);
		}

		public static Sprite Art(string name)
		{
			var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1);
			sprite.name = name;
			return sprite;
		}

		public static List<Sprite> Art(string name, int count)
		{
			return Enumerable.Range(0, count).Select(i => Art(name + "_" + (i + 1))).ToList();
		}

		/// <summary>
		/// Gives every serialized reference still empty a fresh object of its type (a child named
		/// after the field), or the scene's one object of a shared type; empty lists and plain
		/// serializable values as Unity deserializes them. New children are filled in turn.
		/// </summary>
		public static void Fill(GameObject root)
		{
			var scene = Object.FindObjectsOfType<Component>().Concat(root.GetComponentsInChildren<Component>(true)).Distinct().ToList();
			var done = new HashSet<Component>();
			for (int depth = 0; depth < 6; depth++)
			{
				Component[] pending = root.GetComponentsInChildren<Component>(true).Where(c => !done.Contains(c)).ToArray();
				if (pending.Length == 0)
				{
					break;
				}

				foreach (Component component in pending)
				{
					done.Add(component);
					if (component is MonoBehaviour)
					{
						FillObject(component, component.GetType(), component.gameObject, scene);
					}
				}
			}
		}

		/// <summary>An asset's empty serialized values, as Unity deserializes them.</summary>
		public static void Fill(ScriptableObject asset)
		{
			FillObject(asset, asset.GetType(), null, new List<Component>());
		}

		private static void FillObject(object target, Type type, GameObject owner, List<Component> scene)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly)
				{
					break;
				}

				foreach (FieldInfo field in t.GetFields(Fields))
				{
					// Prefabs are assets, not scene objects: one left empty stays empty.
					if (!IsSerialized(field) || field.FieldType.IsValueType || field.Name.ToLowerInvariant().Contains("prefab"))
					{
						continue;
					}

					object value = field.GetValue(target);
					if (value is Object unityObject ? unityObject : value != null)
					{
						continue;
					}

					value = Make(field, owner, scene);
					if (value != null)
					{
						field.SetValue(target, value);
					}
				}
			}
		}

		private static object Make(FieldInfo field, GameObject owner, List<Component> scene)
		{
			Type type = field.FieldType;
			string name = field.Name.TrimStart('_');
			if (type == typeof(string))
			{
				return string.Empty;
			}

			if (type == typeof(Sprite))
			{
				return Art(name);
			}

			if (owner == null && typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}

			if (type == typeof(GameObject))
			{
				return Child(owner, name);
			}

			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type.IsInterface)
				{
					return null;
				}

				if (SharedTypes.Any(s => s.IsAssignableFrom(type)))
				{
					Component shared = scene.FirstOrDefault(c => c && type.IsInstanceOfType(c));
					if (shared != null)
					{
						return shared;
					}
				}

				// A localized text sits on the text it fills.
				Component made = (type == typeof(Localize) ? Child(owner, name, typeof(TextMeshProUGUI), type) : Child(owner, name, type)).GetComponent(type);
				scene.Add(made);
				return made;
			}

			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
			}

			if (typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}

			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				return ToCollection(type, Enumerable.Empty<object>());
			}

			if (type.IsClass && !type.IsAbstract && type.GetCustomAttribute<SerializableAttribute>() != null && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object value = Activator.CreateInstance(type);
				FillObject(value, type, owner, scene);
				return value;
			}

			return null;
		}

		/// <summary>
		/// A button for each public On…Click(ed) handler of the project's components under root (one
		/// per value for an [EnumAction] handler), named after the handler.
		/// </summary>
		public static void WireButtons(GameObject root)
		{
			foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (behaviour.GetType().Assembly != typeof(UIWindow).Assembly)
				{
					continue;
				}

				foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
				{
					if (!method.Name.StartsWith("On") || !(method.Name.EndsWith("Click") || method.Name.EndsWith("Clicked")) || method.ReturnType != typeof(void))
					{
						continue;
					}

					string name = method.Name.Substring(2).Replace("ButtonClicked", string.Empty).Replace("Clicked", string.Empty).Replace("Click", string.Empty);
					ParameterInfo[] parameters = method.GetParameters();
					var enumAction = method.GetCustomAttribute<EnumActionAttribute>();
					MonoBehaviour target = behaviour;
					if (parameters.Length == 0)
					{
						AddButton(behaviour, name, () => method.Invoke(target, null));
					}
					else if (parameters.Length == 1 && enumAction != null)
					{
						foreach (object value in Enum.GetValues(enumAction.EnumType))
						{
							object argument = Convert.ChangeType(value, parameters[0].ParameterType);
							AddButton(behaviour, name + "." + value, () => method.Invoke(target, new[] { argument }));
						}
					}
				}
			}
		}

		private static void AddButton(MonoBehaviour owner, string name, UnityEngine.Events.UnityAction call)
		{
			if (owner.transform.Find(name) == null)
			{
				Press(Add<Button>(owner.gameObject, name), call);
			}
		}

		/// <summary>The object becomes a button that calls the handler, as the inspector wired it.</summary>
		public static void Press(Component target, UnityEngine.Events.UnityAction call)
		{
			Button button = target.GetComponent<Button>() ?? target.gameObject.AddComponent<Button>();
			UnityEventTools.AddPersistentListener(button.onClick, call);
		}

		/// <summary>Puts a window's own buttons under each of its panels (the first gets them, the others copies).</summary>
		public static void Panels(Component window, params Component[] panels)
		{
			foreach (Button button in window.GetComponentsInChildren<Button>(true).Where(b => b.transform.parent == window.transform))
			{
				foreach (Component panel in panels.Skip(1))
				{
					Object.Instantiate(button, panel.transform).name = button.name;
				}

				button.transform.SetParent(panels[0].transform, false);
			}
		}

		/// <summary>Wakes the roots in the order given, as the scene loads.</summary>
		public static void Activate(params GameObject[] roots)
		{
			foreach (GameObject root in roots)
			{
				root.SetActive(true);
			}
		}

		private static bool IsSerialized(FieldInfo field)
		{
			return field.GetCustomAttribute<NonSerializedAttribute>() == null && !field.IsInitOnly && (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null);
		}

		private static FieldInfo Find(Type type, string field)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo info = t.GetField(field, Fields);
				if (info != null)
				{
					return info;
				}
			}

			return null;
		}

		private static object ToCollection(Type type, IEnumerable<object> items)
		{
			Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
			foreach (object item in items)
			{
				list.Add(item);
			}

			if (!type.IsArray)
			{
				return list;
			}

			Array array = Array.CreateInstance(element, list.Count);
			list.CopyTo(array, 0);
			return array;
		}
	}
}
