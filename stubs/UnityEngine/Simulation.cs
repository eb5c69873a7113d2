// Stand-in for UnityEngine: the frame loop with simulated time (Simulation, Time) and the coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// Stand-in only: the Unity player's frame loop, driven by the host program and the tests.
	public static class Simulation
	{
		public const float FrameTime = 1f / 30f;
		private static string s_resourcesPath;

		public static event Action Resetting;
		internal static event Action FrameUpdated;

		public static string ResourcesPath
		{
			get => s_resourcesPath ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
			set => s_resourcesPath = value;
		}

		public static void Reset(string dataPath)
		{
			Player.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			SceneManagement.SceneManager.Reset();
			Application.Reset(dataPath);
			PlayerPrefs.Reload();
			Social.Reset();
			Resources.Reset();
			AndroidJavaObject.Calls.Clear();
			Resetting?.Invoke();
			Debug.Exceptions.Clear();
		}

		/// True on the worker thread a continuation runs on, where Unity refuses its main-thread calls.
		internal static bool OffMainThread => FrameScheduler.t_isWorker;

		public static void Frame()
		{
			var frame = new Task(Player.Frame);
			frame.RunSynchronously(FrameScheduler.Instance);
			frame.GetAwaiter().GetResult();
			FrameScheduler.Instance.RunPending();
		}

		/// A continuation that a frame's code schedules (Task.ContinueWith) runs at the end of the
		/// frame on a worker thread, off the main thread as on a device, and the frame waits for it,
		/// so every run is the same.
		private sealed class FrameScheduler : TaskScheduler
		{
			public static readonly FrameScheduler Instance = new FrameScheduler();

			[ThreadStatic]
			internal static bool t_isWorker;

			private readonly List<Task> _pending = new List<Task>();

			public void RunPending()
			{
				while (_pending.Count > 0)
				{
					Task task = _pending[0];
					_pending.RemoveAt(0);
					var worker = new Thread(() =>
					{
						t_isWorker = true;
						TryExecuteTask(task);
					});
					worker.Start();
					worker.Join();
				}
			}

			protected override void QueueTask(Task task)
			{
				if (t_isWorker)
				{
					TryExecuteTask(task);
				}
				else
				{
					_pending.Add(task);
				}
			}

			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);

			protected override IEnumerable<Task> GetScheduledTasks() => _pending.ToArray();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		/// Stand-in only: the app goes to the background (true) or comes back (false); sends OnApplicationFocus and OnApplicationPause.
		public static void Pause(bool paused)
		{
			Player.Broadcast("OnApplicationFocus", !paused);
			Player.Broadcast("OnApplicationPause", paused);
		}

		internal static void RaiseFrameUpdated()
		{
			if (FrameUpdated == null)
			{
				return;
			}
			foreach (Action handler in FrameUpdated.GetInvocationList())
			{
				try
				{
					handler();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	public static class Time
	{
		internal static double s_time;
		internal static double s_unscaledTime;

		public static float time => (float)s_time;
		public static float unscaledTime => (float)s_unscaledTime;
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			// This is a fixed step per frame, unlike Unity, which takes each frame's measured
			// duration.
			deltaTime = Simulation.FrameTime * timeScale;
			s_unscaledTime += Simulation.FrameTime;
			s_time += (double)Simulation.FrameTime * timeScale;
		}

		internal static void Reset()
		{
			s_time = 0;
			s_unscaledTime = 0;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			None,
			Frame,
			Time,
			EndOfFrame,
			Nested,
			Async
		}

		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();
		internal Wait _wait;
		internal int _readyFrame;
		internal double _until;
		internal AsyncOperation _operation;
		internal bool _finished;
		internal bool _stopped;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_routine = routine;
			_stack.Push(routine);
		}

		internal bool Done => _finished || _stopped;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) => _seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;

		public bool MoveNext() => keepWaiting;

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private double _until = -1;

		public WaitForSecondsRealtime(float time) => waitTime = time;

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (_until < 0)
				{
					// This counts simulated unscaled time, unlike Unity, which waits on the real
					// clock.
					_until = Time.s_unscaledTime + waitTime;
				}
				if (Time.s_unscaledTime + 1e-6 < _until)
				{
					return true;
				}
				_until = -1;
				return false;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		private bool _isDone;
		internal float _progress;

		public bool isDone => _isDone;
		public float progress => _isDone ? 1f : _progress;
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			_isDone = true;
			completed?.Invoke(this);
		}
	}
}
