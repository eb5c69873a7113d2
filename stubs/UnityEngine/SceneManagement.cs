// Stand-in for UnityEngine.SceneManagement: scenes are built in code by the host (SceneManager.Register) and loaded on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		private readonly int _buildIndex;

		internal Scene(int buildIndex) => _buildIndex = buildIndex;

		public string name => SceneManager.NameOf(_buildIndex);
	}

	public static class SceneManager
	{
		private static readonly Dictionary<int, (string name, Action build)> s_scenes = new Dictionary<int, (string, Action)>();
		private static readonly List<(int index, AsyncOperation op)> s_pending = new List<(int, AsyncOperation)>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		/// Stand-in only: the code that builds a scene's objects, as the Unity scene held them.
		public static void Register(int buildIndex, string name, Action build) => s_scenes[buildIndex] = (name, build);

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			if (!s_scenes.ContainsKey(sceneBuildIndex))
			{
				Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			s_pending.Add((sceneBuildIndex, op));
			return op;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName));

		public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);

		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

		internal static string NameOf(int buildIndex) => s_scenes.TryGetValue(buildIndex, out var s) ? s.name : string.Empty;

		private static int IndexOf(string name)
		{
			foreach (KeyValuePair<int, (string name, Action build)> kv in s_scenes)
			{
				if (kv.Value.name == name)
				{
					return kv.Key;
				}
			}
			return -1;
		}

		// Called at the start of each frame: a requested scene is loaded (progress 0.9), then activated once allowed.
		internal static void ProcessPending()
		{
			if (s_pending.Count == 0)
			{
				return;
			}
			(int index, AsyncOperation op) = s_pending[0];
			op._progress = 0.9f;
			if (!op.allowSceneActivation)
			{
				return;
			}
			s_pending.RemoveAt(0);
			Player.DestroyRoots(false);
			s_scenes[index].build?.Invoke();
			op.Complete();
			try
			{
				sceneLoaded?.Invoke(new Scene(index), LoadSceneMode.Single);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void Reset()
		{
			s_pending.Clear();
		}
	}
}
