// Stand-in for DOTween: tweens and sequences played by the simulated frame loop, with their settings and controls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear,
		InQuad,
		OutQuad,
		InOutQuad,
		OutCubic,
		InQuart,
		OutQuart,
		InOutQuart,
		OutSine,
		InElastic,
		OutElastic,
		Flash
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public enum RotateMode
	{
		Fast,
		FastBeyond360
	}

	public enum PathType
	{
		Linear,
		CatmullRom
	}

	public enum PathMode
	{
		Full3D
	}

	public enum AxisConstraint
	{
		None
	}

	public static class DOTween
	{
		/// <summary>
		/// This Init only reserves list room. DOTween's Init takes optional recycling, safe-mode
		/// and log settings and returns an IDOTweenInit for chaining; this one takes no arguments
		/// and returns nothing.
		/// </summary>
		public static void Init() => TweenManager.SetCapacity(0);

		/// <summary>
		/// Both counts are added into the capacity of one shared list, and that capacity is only
		/// ever raised, whereas DOTween keeps separate limits for tweeners and sequences.
		/// </summary>
		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) => TweenManager.SetCapacity(tweenersCapacity + sequencesCapacity);

		public static Sequence Sequence() => new Sequence();
	}

	public abstract class Tween
	{
		internal bool _active = true;
		internal bool _playing = true;
		internal bool _started;
		internal bool _complete;
		internal bool _independentUpdate;
		internal Sequence _parent;
		internal object _target;
		internal Ease _ease;
		internal float _overshoot = 1.70158f;
		internal float _period;
		internal int _loops = 1;
		internal LoopType _loopType;
		internal float _duration;
		internal float _position;
		internal TweenCallback _onComplete;

		internal Tween(Ease ease)
		{
			_ease = ease;
			TweenManager.Add(this);
		}

		/// Position in seconds over all loops; setting it jumps there without firing sequence callbacks.
		public float fullPosition
		{
			get => _position;
			set
			{
				if (_active && _parent == null)
				{
					TweenManager.Goto(this, value, false);
				}
			}
		}

		internal float FullDuration => _loops < 0 ? float.PositiveInfinity : _duration * _loops;

		internal bool TargetDestroyed => _target is UnityEngine.Object o && o == null;

		internal bool Editable => _active && !_started && _parent == null;

		internal virtual void Startup()
		{
		}

		internal abstract void Rewind();

		internal abstract void Sweep(float from, float to, bool withCallbacks, bool fromInclusive);

		/// Moves the playhead to `to`; sequences fire their callbacks on the way when `withCallbacks`.
		internal void Goto(float to, bool withCallbacks)
		{
			float from = _position;
			bool first = !_started;
			if (first)
			{
				_started = true;
				Startup();
			}
			to = Math.Min(Math.Max(to, 0f), FullDuration);
			if (to < from)
			{
				Rewind();
				from = 0f;
				first = true;
			}
			_position = to;
			Sweep(from, to, withCallbacks, first);
			if (!_active)
			{
				return;
			}
			bool done = _loops >= 0 && to >= FullDuration;
			if (done && !_complete)
			{
				_complete = true;
				TweenManager.Invoke(_onComplete);
			}
			else if (!done)
			{
				_complete = false;
			}
		}

		internal virtual void Deactivate()
		{
			_active = false;
			_playing = false;
		}
	}

	public class Tweener : Tween
	{
		internal Action _capture;
		internal Action<float> _apply;

		/// `capture` reads the start value; `apply` sets the value for an eased factor (0 = start, 1 = end).
		internal Tweener(object target, float duration, Action capture, Action<float> apply) : base(Ease.OutQuad)
		{
			_target = target;
			_duration = Math.Max(duration, 0f);
			_capture = capture;
			_apply = apply;
		}

		internal override void Startup()
		{
			if (!TargetDestroyed)
			{
				_capture();
			}
		}

		internal override void Rewind()
		{
		}

		internal override void Sweep(float from, float to, bool withCallbacks, bool fromInclusive)
		{
			if (TargetDestroyed)
			{
				return;
			}
			float t = 1f;
			if (_duration > 0f)
			{
				int loop = (int)Math.Floor(to / _duration);
				float local = to - loop * _duration;
				if (_loops >= 0 && loop >= _loops)
				{
					loop = _loops - 1;
					local = _duration;
				}
				t = Math.Min(local / _duration, 1f);
				if (_loopType == LoopType.Yoyo && loop % 2 == 1)
				{
					t = 1f - t;
				}
			}
			_apply(Easing.Evaluate(_ease, t, _overshoot, _period, _duration));
		}
	}

	public sealed class Sequence : Tween
	{
		private sealed class Item
		{
			public float Start;
			public float Length;
			public Tween Tween;
			public TweenCallback Callback;
		}

		private readonly List<Item> _items = new List<Item>();
		private float _lastInsert;

		internal Sequence() : base(Ease.Linear)
		{
		}

		internal void AddTween(float at, Tween t)
		{
			if (!Editable || t == null || t == this || !t.Editable)
			{
				return;
			}
			TweenManager.Remove(t);
			t._parent = this;
			if (t._loops < 0)
			{
				t._loops = 1;
			}
			_lastInsert = at;
			AddItem(new Item { Start = at, Length = t.FullDuration, Tween = t });
		}

		internal void AddCallback(float at, TweenCallback callback)
		{
			if (Editable)
			{
				AddItem(new Item { Start = at, Callback = callback });
			}
		}

		internal void AddInterval(float interval, bool prepend)
		{
			if (!Editable)
			{
				return;
			}
			if (prepend)
			{
				foreach (var item in _items)
				{
					item.Start += interval;
				}
				_lastInsert += interval;
			}
			_duration += interval;
		}

		internal float AppendPosition => _duration;

		internal float JoinPosition => _lastInsert;

		private void AddItem(Item item)
		{
			int index = _items.Count;
			while (index > 0 && _items[index - 1].Start > item.Start)
			{
				index--;
			}
			_items.Insert(index, item);
			_duration = Math.Max(_duration, item.Start + item.Length);
		}

		internal override void Startup()
		{
			if (_duration <= 0f)
			{
				_loops = 1;
			}
		}

		internal override void Rewind()
		{
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				var t = _items[i].Tween;
				if (t != null && t._active && t._started && !t.TargetDestroyed)
				{
					t.Goto(0f, false);
				}
			}
		}

		internal override void Sweep(float from, float to, bool withCallbacks, bool fromInclusive)
		{
			if (_duration <= 0f)
			{
				Play(0f, 0f, withCallbacks, fromInclusive);
				return;
			}
			int first = LoopOf(from);
			int last = LoopOf(to);
			for (int loop = first; loop <= last && _active; loop++)
			{
				float start = loop == first ? from - first * _duration : 0f;
				float end = loop == last ? to - last * _duration : _duration;
				bool inclusive = loop == first ? fromInclusive : _loopType == LoopType.Restart;
				if (loop != first && _loopType == LoopType.Restart)
				{
					Rewind();
				}
				if (_loopType == LoopType.Yoyo && loop % 2 == 1)
				{
					Play(Eased(_duration - start), Eased(_duration - end), withCallbacks, inclusive);
				}
				else
				{
					Play(Eased(start), Eased(end), withCallbacks, inclusive);
				}
			}
		}

		private int LoopOf(float position)
		{
			int loop = (int)Math.Floor(position / _duration);
			return _loops >= 0 ? Math.Min(loop, _loops - 1) : loop;
		}

		private float Eased(float position) => _ease == Ease.Linear ? position : _duration * Easing.Evaluate(_ease, position / _duration, _overshoot, _period, _duration);

		/// Plays the timeline from `a` to `b` (either way), children in time order.
		private void Play(float a, float b, bool withCallbacks, bool inclusive)
		{
			bool forward = b >= a;
			float low = Math.Min(a, b);
			float high = Math.Max(a, b);
			var items = _items.ToArray();
			for (int k = 0; k < items.Length && _active; k++)
			{
				var item = items[forward ? k : items.Length - 1 - k];
				if (item.Tween == null)
				{
					bool passed = item.Start >= low && item.Start <= high && (item.Start != a || inclusive);
					if (passed && withCallbacks)
					{
						TweenManager.Invoke(item.Callback);
					}
					continue;
				}
				var t = item.Tween;
				if (item.Start > high || item.Start + item.Length < low || !t._active || t.TargetDestroyed)
				{
					continue;
				}
				t.Goto(Math.Min(Math.Max(b - item.Start, 0f), item.Length), withCallbacks);
			}
		}

		internal override void Deactivate()
		{
			base.Deactivate();
			foreach (var item in _items)
			{
				item.Tween?.Deactivate();
			}
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t._active || t._parent != null)
			{
				return;
			}
			if (complete && t._loops >= 0)
			{
				TweenManager.Goto(t, t.FullDuration, false);
			}
			if (t._active)
			{
				TweenManager.Kill(t);
			}
		}

		public static void Complete(this Tween t, bool withCallbacks)
		{
			if (t != null && t._active && t._parent == null && t._loops >= 0)
			{
				TweenManager.Goto(t, t.FullDuration, withCallbacks);
			}
		}

		public static bool IsPlaying(this Tween t) => t != null && t._active && t._playing && !t._complete;

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t._active && t._parent == null)
			{
				t._playing = true;
			}
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween => t.SetEase(ease, 1.70158f, 0f);

		public static T SetEase<T>(this T t, Ease ease, float overshoot, float period) where T : Tween
		{
			if (t != null && t._active)
			{
				t._ease = ease;
				t._overshoot = overshoot;
				t._period = period;
			}
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, t == null ? LoopType.Restart : t._loopType);

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t != null && t.Editable)
			{
				t._loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
				t._loopType = loopType;
			}
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			if (t != null && t._active)
			{
				t._independentUpdate = isIndependentUpdate;
			}
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t._active)
			{
				t._onComplete = action;
			}
			return t;
		}

		/// <summary>
		/// Only closePath is used here: lockPosition and lockRotation are ignored, unlike DOTween,
		/// where they lock axes of a path tween's movement and rotation.
		/// </summary>
		public static Tweener SetOptions(this Tweener t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
		{
			if (t is PathTweener path && path.Editable)
			{
				path._closed = closePath;
			}
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s?.AddTween(s.AppendPosition, t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s?.AddTween(s.JoinPosition, t);
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			s?.AddTween(atPosition, t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s?.AddInterval(interval, false);
			return s;
		}

		public static Sequence PrependInterval(this Sequence s, float interval)
		{
			s?.AddInterval(interval, true);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s?.AddCallback(s.AppendPosition, callback);
			return s;
		}

		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
		{
			s?.AddCallback(atPosition, callback);
			return s;
		}
	}

	internal static class Easing
	{
		/// `period` is in seconds, as in DOTween; `duration` scales it to the 0..1 time used here.
		public static float Evaluate(Ease ease, float t, float overshoot, float period, float duration)
		{
			switch (ease)
			{
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return t * (2f - t);
				case Ease.InOutQuad:
					return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case Ease.OutCubic:
					return 1f + (t - 1f) * (t - 1f) * (t - 1f);
				case Ease.InQuart:
					return t * t * t * t;
				case Ease.OutQuart:
					return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
				case Ease.InOutQuart:
					return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (1f - t) * (1f - t) * (1f - t) * (1f - t);
				case Ease.OutSine:
					return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InElastic:
					return 1f - Elastic(1f - t, overshoot, period, duration);
				case Ease.OutElastic:
					return Elastic(t, overshoot, period, duration);
				case Ease.Flash:
					return Flash(t, overshoot);
				default:
					return t;
			}
		}

		// Out-elastic: overshoots the end and settles on it with a decaying oscillation.
		private static float Elastic(float t, float amplitude, float period, float duration)
		{
			if (t <= 0f || t >= 1f)
			{
				return t <= 0f ? 0f : 1f;
			}
			double p = period > 0f && duration > 0f ? period / duration : 0.3;
			double a = amplitude;
			double s;
			if (a < 1)
			{
				a = 1;
				s = p / 4;
			}
			else
			{
				s = p / (2 * Math.PI) * Math.Asin(1 / a);
			}
			return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t - s) * (2 * Math.PI) / p) + 1);
		}

		// Blinks between start and end `flashes` times (the overshoot value), ending on the end value.
		private static float Flash(float t, float flashes)
		{
			// Only the overshoot value is used, and the ease always ends on the end value. In
			// DOTween, period sets how the flashes grow or fade, and an even number of flashes
			// ends on the start value.
			int count = Math.Max(1, (int)Math.Round(flashes));
			float phase = t * (2 * count - 1);
			int step = (int)Math.Floor(phase);
			float frac = phase - step;
			if (t >= 1f)
			{
				return 1f;
			}
			return step % 2 == 0 ? frac : 1f - frac;
		}
	}
}

namespace DG.Tweening.Core
{
	/// Keeps the playing tweens and advances them once a frame.
	internal static class TweenManager
	{
		private static readonly List<Tween> _tweens = new List<Tween>();

		static TweenManager()
		{
			Simulation.FrameUpdated += Update;
			Simulation.Resetting += KillAll;
		}

		internal static void SetCapacity(int capacity) => _tweens.Capacity = Math.Max(_tweens.Capacity, capacity);

		internal static void Add(Tween t) => _tweens.Add(t);

		internal static void Remove(Tween t) => _tweens.Remove(t);

		internal static void Kill(Tween t)
		{
			t.Deactivate();
			_tweens.Remove(t);
		}

		internal static void Goto(Tween t, float to, bool withCallbacks)
		{
			try
			{
				t.Goto(to, withCallbacks);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Kill(t);
				return;
			}
			if (t._active && t._complete)
			{
				Kill(t);
			}
		}

		internal static void Invoke(TweenCallback callback)
		{
			try
			{
				callback?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private static void Update()
		{
			foreach (var t in _tweens.ToArray())
			{
				if (!t._active || !t._playing || t._parent != null)
				{
					continue;
				}
				if (t.TargetDestroyed)
				{
					Kill(t);
					continue;
				}
				Goto(t, t._position + (t._independentUpdate ? Simulation.FrameTime : Time.deltaTime), true);
			}
		}

		private static void KillAll()
		{
			foreach (var t in _tweens.ToArray())
			{
				t.Deactivate();
			}
			_tweens.Clear();
		}
	}
}
