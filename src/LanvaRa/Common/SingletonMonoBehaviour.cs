using System;

using UnityEngine;


namespace LanvaRa.Common
{
	/// <summary>
	/// One instance for the whole run: the scene's object, else the [Prefab] resource, else a new
	/// object. It is kept across scene loads.
	/// </summary>
	public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
	{
		private static T _instance;

		public static bool Instantiated
		{
			get { return _instance != null; }
		}

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}

				if (_instance == null)
				{
					var prefab = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
					T source = prefab != null ? Resources.Load<T>(prefab.Name) : null;
					_instance = source != null ? Instantiate(source) : new GameObject(typeof(T).Name).AddComponent<T>();
				}

				return _instance;
			}
		}

		protected virtual void Awake()
		{
			if (_instance != null && _instance != this)
			{
				Destroy(gameObject);
				return;
			}

			_instance = (T)this;
			DontDestroyOnLoad(gameObject);
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}
	}
}
