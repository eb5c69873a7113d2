// Stand-in for UnityEngine: the player's internals (object registry, lifecycle messages, destroy queue, coroutines, Instantiate cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Player
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<(Object obj, double time)> s_pendingDestroy = new List<(Object, double)>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Register(GameObject go) => Objects.Add(go);

		internal static int RootIndex(Transform t)
		{
			int i = 0;
			foreach (GameObject go in Objects)
			{
				if (go.transform._parent == null)
				{
					if (ReferenceEquals(go.transform, t))
					{
						return i;
					}
					i++;
				}
			}
			return -1;
		}

		internal static IEnumerable<Object> FindActive(Type type)
		{
			foreach (GameObject go in Objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
				}
				foreach (Component c in go._components.ToArray())
				{
					if (type.IsInstanceOfType(c) && !c._destroyed)
					{
						yield return c;
					}
				}
			}
		}

		// --- messages ---

		private static MethodInfo FindMethod(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo found))
			{
				return found;
			}
			int argCount = name == "OnApplicationPause" || name == "OnApplicationFocus" ? 1 : 0;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
				if (found != null)
				{
					break;
				}
			}
			s_methods[(type, name)] = found;
			return found;
		}

		internal static bool HasMethod(MonoBehaviour mb, string name) => FindMethod(mb.GetType(), name) != null;

		internal static void Send(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
			{
				return;
			}
			try
			{
				object result = m.Invoke(mb, args.Length == 0 ? null : args);
				// Any message that returns an IEnumerator is run as a coroutine here, including
				// Awake and Update, whereas Unity does this only for messages such as Start.
				if (result is IEnumerator routine && !mb._destroyed && mb.gameObject.activeInHierarchy)
				{
					Coroutines.Start(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, mb);
			}
		}

		internal static void SendToObject(GameObject go, string name)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go._components.ToArray())
			{
				if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed)
				{
					Send(mb, name);
				}
			}
		}

		// Sends a message to every active behaviour (OnApplicationPause, OnApplicationFocus, OnApplicationQuit).
		internal static void Broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (IsLive(mb))
				{
					Send(mb, name, args);
				}
			}
		}

		// --- lifecycle ---

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				s_behaviours.Add(mb);
				if (c._gameObject.activeInHierarchy)
				{
					Activate(mb);
				}
			}
		}

		private static void Activate(MonoBehaviour mb)
		{
			if (mb._destroyed)
			{
				return;
			}
			if (!mb._awoken)
			{
				mb._awoken = true;
				Send(mb, "Awake");
			}
			if (mb._enabled && !mb._onEnableCalled && !mb._destroyed && mb._gameObject.activeInHierarchy)
			{
				mb._onEnableCalled = true;
				Send(mb, "OnEnable");
			}
		}

		private static void Deactivate(MonoBehaviour mb)
		{
			Coroutines.StopAll(mb);
			if (mb._onEnableCalled)
			{
				mb._onEnableCalled = false;
				Send(mb, "OnDisable");
			}
		}

		private static List<Transform> Subtree(Transform root, bool activeOnly)
		{
			var list = new List<Transform>();
			var stack = new Stack<Transform>();
			stack.Push(root);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t);
				for (int i = t._children.Count - 1; i >= 0; i--)
				{
					if (!activeOnly || t._children[i]._gameObject._activeSelf)
					{
						stack.Push(t._children[i]);
					}
				}
			}
			return list;
		}

		internal static void ActivationChanged(Transform root, bool active)
		{
			foreach (Transform t in Subtree(root, true))
			{
				foreach (Component c in t._gameObject._components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						if (active && t._gameObject.activeInHierarchy)
						{
							Activate(mb);
						}
						else if (!active && !t._gameObject.activeInHierarchy)
						{
							Deactivate(mb);
						}
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is not MonoBehaviour mb || mb._destroyed || !mb._gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb._enabled)
			{
				Activate(mb);
			}
			else if (mb._onEnableCalled)
			{
				mb._onEnableCalled = false;
				Send(mb, "OnDisable");
			}
		}

		internal static void InitScriptableObject(ScriptableObject so)
		{
			InvokeOptional(so, "Awake");
			InvokeOptional(so, "OnEnable");
		}

		private static void InvokeOptional(object target, string name)
		{
			for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					try
					{
						m.Invoke(target, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException ?? e);
					}
					return;
				}
			}
		}

		private static bool IsLive(MonoBehaviour mb) => !mb._destroyed && mb._awoken && mb._enabled && mb._gameObject.activeInHierarchy;

		// --- destroy ---

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_pendingDestroy.Add((obj, Time.s_time + Math.Max(0f, delay)));
		}

		internal static void DestroyNow(Object obj)
		{
			switch (obj)
			{
				case GameObject go:
					DestroyGameObject(go);
					break;
				case Transform t:
					Debug.LogError($"Destroying the transform component is not permitted. Destroy the GameObject '{t.name}' instead.");
					break;
				case Component c:
					DestroyComponent(c);
					break;
				default:
					obj._destroyed = true;
					break;
			}
		}

		private static void DestroyComponent(Component c)
		{
			if (c._destroyed || c._gameObject == null)
			{
				return;
			}
			if (c is MonoBehaviour mb)
			{
				Coroutines.StopAll(mb);
				if (mb._onEnableCalled)
				{
					mb._onEnableCalled = false;
					Send(mb, "OnDisable");
				}
				if (mb._awoken)
				{
					Send(mb, "OnDestroy");
				}
			}
			c._gameObject._components.Remove(c);
			c._destroyed = true;
		}

		private static void DestroyGameObject(GameObject go)
		{
			if (go._destroyed)
			{
				return;
			}
			List<Transform> all = Subtree(go.transform, false);
			if (go.activeInHierarchy)
			{
				foreach (Transform t in Subtree(go.transform, true))
				{
					foreach (Component c in t._gameObject._components.ToArray())
					{
						if (c is MonoBehaviour mb)
						{
							Deactivate(mb);
						}
					}
				}
			}
			foreach (Transform t in all)
			{
				foreach (Component c in t._gameObject._components.ToArray())
				{
					if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed)
					{
						Coroutines.StopAll(mb);
						Send(mb, "OnDestroy");
					}
				}
			}
			go.transform._parent?._children.Remove(go.transform);
			go.transform._parent = null;
			foreach (Transform t in all)
			{
				foreach (Component c in t._gameObject._components)
				{
					c._destroyed = true;
				}
				t._gameObject._destroyed = true;
				Objects.Remove(t._gameObject);
			}
		}

		private static void ProcessDestroys()
		{
			if (s_pendingDestroy.Count == 0)
			{
				return;
			}
			var due = s_pendingDestroy.Where(p => p.time <= Time.s_time + 1e-6).ToList();
			s_pendingDestroy.RemoveAll(p => p.time <= Time.s_time + 1e-6 || p.obj._destroyed);
			foreach ((Object obj, double _) in due)
			{
				if (!obj._destroyed)
				{
					DestroyNow(obj);
				}
			}
		}

		internal static void DestroyRoots(bool includeDontDestroyOnLoad)
		{
			foreach (GameObject go in Objects.Where(o => o.transform._parent == null && (includeDontDestroyOnLoad || !o._dontDestroyOnLoad)).ToList())
			{
				DestroyGameObject(go);
			}
		}

		// --- frame loop ---

		internal static void Frame()
		{
			// A frame here runs only Start, Update, coroutine steps and LateUpdate; no behaviour
			// ever gets FixedUpdate, which Unity sends on its fixed timestep.
			Time.Advance();
			Input.BeginFrame();
			SceneManagement.SceneManager.ProcessPending();
			MonoBehaviour[] snapshot = s_behaviours.ToArray();
			foreach (MonoBehaviour mb in snapshot)
			{
				if (!mb._started && IsLive(mb))
				{
					mb._started = true;
					Send(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in snapshot)
			{
				if (mb._started && IsLive(mb))
				{
					Send(mb, "Update");
				}
			}
			Coroutines.Step();
			foreach (MonoBehaviour mb in snapshot)
			{
				if (mb._started && IsLive(mb))
				{
					Send(mb, "LateUpdate");
				}
			}
			Coroutines.EndOfFrame();
			Simulation.RaiseFrameUpdated();
			ProcessDestroys();
			s_behaviours.RemoveAll(mb => mb._destroyed);
		}

		internal static void Reset()
		{
			DestroyRoots(true);
			s_behaviours.Clear();
			s_pendingDestroy.Clear();
			Coroutines.Clear();
			Objects.Clear();
		}
	}

	internal static class Coroutines
	{
		private static readonly List<Coroutine> s_all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			s_all.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Coroutine co)
		{
			if (co != null && ReferenceEquals(co._owner, owner))
			{
				co._stopped = true;
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in s_all)
			{
				if (ReferenceEquals(co._owner, owner) && ReferenceEquals(co._routine, routine))
				{
					co._stopped = true;
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_all)
			{
				if (ReferenceEquals(co._owner, owner))
				{
					co._stopped = true;
				}
			}
		}

		internal static void Clear()
		{
			foreach (Coroutine co in s_all)
			{
				co._stopped = true;
			}
			s_all.Clear();
		}

		private static bool Ready(Coroutine co)
		{
			if (Time.frameCount < co._readyFrame)
			{
				return false;
			}
			switch (co._wait)
			{
				case Coroutine.Wait.Frame:
					return true;
				case Coroutine.Wait.Time:
					return Time.s_time + 1e-6 >= co._until;
				case Coroutine.Wait.Async:
					return co._operation.isDone;
				default:
					return false;
			}
		}

		internal static void Step()
		{
			foreach (Coroutine co in s_all.ToArray())
			{
				if (!co.Done && Ready(co))
				{
					Advance(co);
				}
			}
			s_all.RemoveAll(c => c.Done);
		}

		internal static void EndOfFrame()
		{
			foreach (Coroutine co in s_all.ToArray())
			{
				if (!co.Done && co._wait == Coroutine.Wait.EndOfFrame)
				{
					Advance(co);
				}
			}
			s_all.RemoveAll(c => c.Done);
		}

		private static void Advance(Coroutine co)
		{
			co._wait = Coroutine.Wait.None;
			while (true)
			{
				if (co.Done)
				{
					return;
				}
				if (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy)
				{
					co._stopped = true;
					return;
				}
				IEnumerator top = co._stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co._owner);
					co._stopped = true;
					return;
				}
				if (co.Done)
				{
					return;
				}
				if (!moved)
				{
					co._stack.Pop();
					if (co._stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				co._readyFrame = Time.frameCount + 1;
				switch (yielded)
				{
					case null:
						co._wait = Coroutine.Wait.Frame;
						return;
					case WaitForSeconds wfs:
						co._wait = Coroutine.Wait.Time;
						co._until = Time.s_time + wfs._seconds;
						return;
					case WaitForEndOfFrame:
						co._wait = Coroutine.Wait.EndOfFrame;
						co._readyFrame = Time.frameCount;
						return;
					case Coroutine other:
						if (other.Done)
						{
							continue;
						}
						co._wait = Coroutine.Wait.Nested;
						other._waiters.Add(co);
						return;
					case AsyncOperation op:
						if (op.isDone)
						{
							continue;
						}
						co._wait = Coroutine.Wait.Async;
						co._operation = op;
						return;
					case IEnumerator nested:
						co._stack.Push(nested);
						continue;
					default:
						co._wait = Coroutine.Wait.Frame;
						return;
				}
			}
		}

		private static void Finish(Coroutine co)
		{
			co._finished = true;
			foreach (Coroutine waiter in co._waiters.ToArray())
			{
				if (!waiter.Done && waiter._wait == Coroutine.Wait.Nested)
				{
					Advance(waiter);
				}
			}
			co._waiters.Clear();
		}
	}

	internal static class Cloner
	{
		private static readonly Assembly s_stubs = typeof(Object).Assembly;
		private const int MaxDepth = 10;

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original is null || original._destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (parent is not null && parent._destroyed)
			{
				parent = null;
			}
			switch (original)
			{
				case GameObject go:
					return CloneGameObject(go, parent, worldPositionStays);
				case Component c:
					GameObject clone = CloneGameObject(c._gameObject, parent, worldPositionStays);
					return clone._components[c._gameObject._components.IndexOf(c)];
				case ScriptableObject so:
				{
					var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
					var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [so] = copy };
					CopyFields(so, copy, map);
					copy.name = so.name + "(Clone)";
					Player.InitScriptableObject(copy);
					return copy;
				}
				default:
				{
					var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
					copy.NewInstanceId();
					copy.name = original.name + "(Clone)";
					return copy;
				}
			}
		}

		private static GameObject CloneGameObject(GameObject source, Transform parent, bool worldPositionStays)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Transform src, Transform dst)>();
			GameObject root = Build(source.transform, null, map, pairs, true);
			root.name = source.name + "(Clone)";
			foreach ((Transform src, Transform dst) in pairs)
			{
				CopyTransform(src, dst);
				List<Component> from = src._gameObject._components;
				List<Component> to = dst._gameObject._components;
				for (int i = 1; i < from.Count; i++)
				{
					CopyFields(from[i], to[i], map);
				}
			}
			Transform rt = root.transform;
			if (parent != null)
			{
				rt._parent = parent;
				parent._children.Add(rt);
			}
			if (parent == null || worldPositionStays)
			{
				rt.rotation = source.transform.rotation;
				rt.position = source.transform.position;
			}
			root._activeSelf = source._activeSelf;
			if (root.activeInHierarchy)
			{
				Player.ActivationChanged(rt, true);
			}
			return root;
		}

		private static GameObject Build(Transform src, Transform dstParent, Dictionary<object, object> map, List<(Transform, Transform)> pairs, bool isRoot)
		{
			GameObject s = src._gameObject;
			var go = new GameObject(s.name);
			go._activeSelf = !isRoot && s._activeSelf;
			go.tag = s.tag;
			go.layer = s.layer;
			go.hideFlags = s.hideFlags;
			if (src is RectTransform)
			{
				go.AddComponent(typeof(RectTransform));
			}
			Transform dst = go.transform;
			if (dstParent != null)
			{
				dst._parent = dstParent;
				dstParent._children.Add(dst);
			}
			map[s] = go;
			map[src] = dst;
			pairs.Add((src, dst));
			foreach (Component c in s._components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = go;
				copy.hideFlags = c.hideFlags;
				if (c is Behaviour b)
				{
					((Behaviour)copy)._enabled = b._enabled;
				}
				go._components.Add(copy);
				map[c] = copy;
			}
			foreach (Component copy in go._components.Skip(1))
			{
				Player.ComponentAdded(copy);
			}
			foreach (Transform child in src._children)
			{
				Build(child, dst, map, pairs, false);
			}
			return go;
		}

		private static void CopyTransform(Transform src, Transform dst)
		{
			dst._localRotation = src._localRotation;
			dst._localScale = src._localScale;
			dst._localPosition = src._localPosition;
			if (src is RectTransform a && dst is RectTransform b)
			{
				b.CopyLayout(a);
			}
		}

		private static bool IsStubType(Type t) => t.Assembly == s_stubs;

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				bool all = IsStubType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (all)
					{
						yield return f;
					}
					else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && IsSerializableType(f.FieldType))
					{
						yield return f;
					}
				}
			}
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableElement(t.GetGenericArguments()[0]);
			}
			return IsSerializableElement(t);
		}

		private static bool IsSerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.IsArray)
			{
				return false;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return false;
			}
			return IsStubType(t) || IsUserSerializable(t);
		}

		private static bool IsFramework(Type t)
		{
			string assembly = t.Assembly.GetName().Name;
			return t.Assembly == typeof(object).Assembly || assembly.StartsWith("System") || assembly.StartsWith("Microsoft") || assembly.StartsWith("Newtonsoft");
		}

		private static bool IsUserSerializable(Type t) => !IsFramework(t) && t.IsDefined(typeof(SerializableAttribute), false);

		private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				f.SetValue(to, Copy(f.GetValue(from), map, depth));
			}
		}

		private static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out object mapped) ? mapped : o;
				case string:
					return value;
				case Delegate d:
					return Repoint(d, map);
				case Array array:
				{
					var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++)
					{
						copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
					}
					return copy;
				}
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is decimal)
			{
				return value;
			}
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					copy.Add(Copy(item, map, depth + 1));
				}
				return copy;
			}
			if (type.IsValueType)
			{
				if (IsStubType(type) || IsFramework(type))
				{
					return value;
				}
				object boxed = RuntimeHelpers.GetUninitializedObject(type);
				CopyAllOrSerialized(value, boxed, map, depth);
				return boxed;
			}
			if (!IsStubType(type) && !IsUserSerializable(type))
			{
				return value;
			}
			if (depth >= MaxDepth)
			{
				return null;
			}
			if (map.TryGetValue(value, out object done))
			{
				return done;
			}
			object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
			map[value] = instance;
			CopyAllOrSerialized(value, instance, map, depth + 1);
			return instance;
		}

		private static void CopyAllOrSerialized(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				bool all = IsStubType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (all || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType)))
					{
						f.SetValue(to, Copy(f.GetValue(from), map, depth));
					}
				}
			}
		}

		// Listeners bound to an object inside the cloned hierarchy follow it to the clone.
		private static Delegate Repoint(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate single in d.GetInvocationList())
			{
				Delegate part = single;
				if (single.Target is Object target && map.TryGetValue(target, out object mapped))
				{
					part = Delegate.CreateDelegate(single.GetType(), mapped, single.Method);
				}
				result = Delegate.Combine(result, part);
			}
			return result;
		}
	}
}
