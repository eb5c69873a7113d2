// Stand-in for UnityEngine.Events and UnityEngine.Serialization: UnityEvent listeners (with the editor's persistent-listener call) and FormerlySerializedAs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
	}

	// Persistent listeners stand for the ones set in the Inspector: Instantiate copies them (re-pointed to the clone);
	// listeners added with AddListener are runtime ones and are not copied.
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		private List<UnityAction> _persistent = new List<UnityAction>();
		[NonSerialized] private List<UnityAction> _runtime = new List<UnityAction>();

		internal void AddPersistentListener(UnityAction call) => _persistent.Add(call);

		public void AddListener(UnityAction call) => _runtime.Add(call);

		public void Invoke()
		{
			foreach (UnityAction call in _persistent.Concat(_runtime).ToArray())
			{
				call();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		private List<UnityAction<T0>> _persistent = new List<UnityAction<T0>>();
		[NonSerialized] private List<UnityAction<T0>> _runtime = new List<UnityAction<T0>>();

		internal void AddPersistentListener(UnityAction<T0> call) => _persistent.Add(call);

		public void AddListener(UnityAction<T0> call) => _runtime.Add(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in _persistent.Concat(_runtime).ToArray())
			{
				call(arg0);
			}
		}
	}
}

namespace UnityEditor.Events
{
	/// The editor's way to add an Inspector (persistent) listener; the host wires prefabs with it.
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call) => unityEvent.AddPersistentListener(call);

		public static void AddPersistentListener<T0>(UnityEngine.Events.UnityEvent<T0> unityEvent, UnityEngine.Events.UnityAction<T0> call) => unityEvent.AddPersistentListener(call);
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		private readonly string _oldName;

		public FormerlySerializedAsAttribute(string oldName) => _oldName = oldName;

		public string oldName => _oldName;
	}
}
