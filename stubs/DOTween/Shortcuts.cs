// Stand-in for DOTween: the shortcut tweens on transforms, UI, sprites, texts and materials (moves, scales, rotations, jumps, punches, paths, fades).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
			Make(target, duration, () => target.position, v => target.position = Snap(v, snapping), endValue, Vector3.LerpUnclamped);

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
			Make(target, duration, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, Vector3.LerpUnclamped);

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
			Make(target, duration, () => target.localPosition.x, x =>
			{
				var p = target.localPosition;
				p.x = x;
				target.localPosition = p;
			}, endValue, Lerp);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
			Make(target, duration, () => target.localScale, v => target.localScale = v, endValue, Vector3.LerpUnclamped);

		public static Tweener DOScale(this Transform target, float endValue, float duration) =>
			target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			Rotate(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, endValue, mode);

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			Rotate(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, mode);

		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
			Jump(target, duration, () => target.position, v => target.position = v, endValue, jumpPower, numJumps);

		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
			Jump(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps);

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
			Punch(target, duration, () => target.localPosition, v => target.localPosition = v, punch, vibrato, elasticity);

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
			Punch(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, vibrato, elasticity);

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
			Punch(target, duration, () => target.localScale, v => target.localScale = v, punch, vibrato, elasticity);

		/// <summary>
		/// In this stub pathMode and gizmoColor are ignored. In DOTween, pathMode sets how the
		/// target is oriented when it looks along the path, and gizmoColor colours the path drawn
		/// as a gizmo in the editor. The same holds for DOLocalPath.
		/// </summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
			new PathTweener(target, duration, () => target.position, v => target.position = v, path, pathType, resolution);

		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
			new PathTweener(target, duration, () => target.localPosition, v => target.localPosition = v, path, pathType, resolution);

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
			Make(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v, endValue, Vector2.LerpUnclamped);

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
			Make(target, duration, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, Lerp);

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
			Make(target, duration, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, Lerp);

		public static Tweener DOFade(this Image target, float endValue, float duration) =>
			Make(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, Lerp);

		public static Tweener DOFade(this TMP_Text target, float endValue, float duration) =>
			Make(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, Lerp);

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
			Make(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, Lerp);

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
			Make(target, duration, () => target.alpha, a => target.alpha = a, endValue, Lerp);

		public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
			Make(target, duration, () => target.fillAmount, f => target.fillAmount = f, Math.Min(Math.Max(endValue, 0f), 1f), Lerp);

		public static Tweener DOColor(this Material target, Color endValue, float duration) =>
			Make(target, duration, () => target.color, c => target.color = c, endValue, (a, b, t) =>
				new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)));

		private static Tweener Make<T>(object target, float duration, Func<T> get, Action<T> set, T endValue, Func<T, T, float, T> lerp)
		{
			T start = default;
			return new Tweener(target, duration, () => start = get(), f => set(lerp(start, endValue, f)));
		}

		private static float Lerp(float a, float b, float t) => a + (b - a) * t;

		private static Color WithAlpha(Color c, float a) => new Color(c.r, c.g, c.b, a);

		private static Vector3 Snap(Vector3 v, bool snapping) =>
			snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;

		// Euler angles change by end - start; Fast takes the short way round on each axis.
		private static Tweener Rotate(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, RotateMode mode)
		{
			Vector3 start = default;
			Vector3 change = default;
			return new Tweener(target, duration, () =>
			{
				start = get();
				change = endValue - start;
				if (mode == RotateMode.Fast)
				{
					change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
				}
			}, f => set(start + change * f));
		}

		private static float Shortest(float angle)
		{
			angle %= 360f;
			if (angle > 180f)
			{
				angle -= 360f;
			}
			else if (angle < -180f)
			{
				angle += 360f;
			}
			return angle;
		}

		// A straight line from start to end with `numJumps` parabolic hops of height `jumpPower` on top.
		private static Sequence Jump(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float jumpPower, int numJumps)
		{
			int jumps = Math.Max(1, numJumps);
			Vector3 start = default;
			var hop = new Tweener(target, duration, () => start = get(), f =>
			{
				float u = f * jumps - (float)Math.Floor(f * jumps);
				set(Vector3.LerpUnclamped(start, endValue, f) + Vector3.up * (jumpPower * 4f * u * (1f - u)));
			});
			hop._ease = Ease.Linear;
			var sequence = DOTween.Sequence();
			sequence._target = target;
			return sequence.Append(hop);
		}

		// Swings around the start value (vibrato swings a second), first towards `punch`, shrinking back to the start by the end.
		private static Tweener Punch(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 punch, int vibrato, float elasticity)
		{
			int swings = Math.Max(2, (int)(vibrato * duration));
			float back = Math.Min(Math.Max(elasticity, 0f), 1f);
			Vector3 start = default;
			var tweener = new Tweener(target, duration, () => start = get(), f =>
			{
				float wave = (float)Math.Sin(f * Math.PI * swings) * (1f - f);
				set(start + punch * (wave < 0f ? wave * back : wave));
			});
			tweener._ease = Ease.Linear;
			return tweener;
		}
	}

	/// Moves along the waypoints (from where the target is when it starts) at constant speed.
	internal sealed class PathTweener : Tweener
	{
		internal bool _closed;
		private readonly List<Vector3> _points = new List<Vector3>();
		private readonly List<float> _lengths = new List<float>();

		internal PathTweener(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3[] waypoints, PathType type, int resolution)
			: base(target, duration, null, null)
		{
			_capture = () => Build(get(), waypoints, type, Math.Max(1, resolution));
			_apply = f => set(Evaluate(f));
		}

		private void Build(Vector3 start, Vector3[] waypoints, PathType type, int resolution)
		{
			var nodes = new List<Vector3> { start };
			nodes.AddRange(waypoints);
			if (_closed)
			{
				nodes.Add(start);
			}
			_points.Clear();
			_points.Add(start);
			for (int i = 0; i + 1 < nodes.Count; i++)
			{
				// Here every type but Linear is built as a Catmull-Rom curve with resolution
				// points per segment. DOTween's CubicBezier type instead reads its waypoints as
				// control points.
				if (type == PathType.Linear)
				{
					_points.Add(nodes[i + 1]);
					continue;
				}
				var p0 = i > 0 ? nodes[i - 1] : _closed && nodes.Count > 2 ? nodes[nodes.Count - 2] : nodes[i];
				var p3 = i + 2 < nodes.Count ? nodes[i + 2] : _closed && nodes.Count > 2 ? nodes[1] : nodes[i + 1];
				for (int j = 1; j <= resolution; j++)
				{
					_points.Add(CatmullRom(p0, nodes[i], nodes[i + 1], p3, (float)j / resolution));
				}
			}
			_lengths.Clear();
			_lengths.Add(0f);
			for (int i = 1; i < _points.Count; i++)
			{
				_lengths.Add(_lengths[i - 1] + Vector3.Distance(_points[i - 1], _points[i]));
			}
		}

		private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) =>
			0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));

		private Vector3 Evaluate(float f)
		{
			float total = _lengths[_lengths.Count - 1];
			if (_points.Count == 1 || total <= 0f)
			{
				return _points[_points.Count - 1];
			}
			float at = Math.Min(Math.Max(f, 0f), 1f) * total;
			int i = 1;
			while (i < _points.Count - 1 && _lengths[i] < at)
			{
				i++;
			}
			float span = _lengths[i] - _lengths[i - 1];
			return Vector3.LerpUnclamped(_points[i - 1], _points[i], span > 0f ? (at - _lengths[i - 1]) / span : 1f);
		}
	}
}
