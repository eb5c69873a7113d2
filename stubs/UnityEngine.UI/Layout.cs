// Stand-in for UnityEngine.UI scrolling and layout: ScrollRect (normalized position over content and viewport rects); layout groups, fitter and element hold values only.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// The vertical normalized position is 0 with the content's bottom at the viewport's bottom and 1
	/// with its top at the viewport's top; setting it moves the content.
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		private RectTransform _content;
		private RectTransform _viewport;
		private bool _vertical = true;

		public RectTransform content
		{
			get => _content;
			set => _content = value;
		}

		public RectTransform viewport
		{
			get => _viewport;
			set => _viewport = value;
		}

		public bool vertical
		{
			get => _vertical;
			set => _vertical = value;
		}

		public float verticalNormalizedPosition
		{
			get
			{
				if (!VerticalBounds(out float viewMin, out float viewSize, out float contentMin, out float contentSize))
				{
					return 0f;
				}
				if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
				{
					return viewMin > contentMin ? 1f : 0f;
				}
				return (viewMin - contentMin) / (contentSize - viewSize);
			}
			set
			{
				if (!VerticalBounds(out float viewMin, out float viewSize, out float contentMin, out float contentSize))
				{
					return;
				}
				float hidden = contentSize - viewSize;
				float offset = viewMin - value * hidden - contentMin;
				if (Math.Abs(offset) > 0.01f)
				{
					Vector3 p = _content.localPosition;
					p.y += offset;
					_content.localPosition = p;
				}
			}
		}

		// Bounds are measured whenever the position is read or set, so there is nothing to cache here.
		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}

		// Content bounds in viewport space; content shorter than the viewport counts as viewport-sized
		// around its pivot.
		private bool VerticalBounds(out float viewMin, out float viewSize, out float contentMin, out float contentSize)
		{
			viewMin = viewSize = contentMin = contentSize = 0f;
			RectTransform view = _viewport != null ? _viewport : transform as RectTransform;
			if (_content == null || view == null)
			{
				return false;
			}
			Rect viewRect = view.rect;
			viewMin = viewRect.yMin;
			viewSize = viewRect.height;
			var corners = new Vector3[4];
			_content.GetWorldCorners(corners);
			float min = float.MaxValue, max = float.MinValue;
			foreach (Vector3 corner in corners)
			{
				float y = view.InverseTransformPoint(corner).y;
				min = Math.Min(min, y);
				max = Math.Max(max, y);
			}
			contentSize = max - min;
			contentMin = min;
			float excess = viewSize - contentSize;
			if (excess > 0f)
			{
				float center = (min + max) / 2f - excess * (_content.pivot.y - 0.5f);
				contentSize = viewSize;
				contentMin = center - viewSize / 2f;
			}
			return true;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		private RectOffset _padding = new RectOffset();

		public RectOffset padding
		{
			get => _padding;
			set => _padding = value;
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		private float _spacing;

		public float spacing
		{
			get => _spacing;
			set => _spacing = value;
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		private Vector2 _cellSize = new Vector2(100f, 100f);

		public Vector2 cellSize
		{
			get => _cellSize;
			set => _cellSize = value;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode
		{
			Unconstrained = 0,
			MinSize = 1,
			PreferredSize = 2
		}

		private FitMode _horizontalFit = FitMode.Unconstrained;

		public FitMode horizontalFit
		{
			get => _horizontalFit;
			set => _horizontalFit = value;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		private float _minHeight = -1f;
		private float _preferredWidth = -1f;

		public virtual float minHeight
		{
			get => _minHeight;
			set => _minHeight = value;
		}

		public virtual float preferredWidth
		{
			get => _preferredWidth;
			set => _preferredWidth = value;
		}
	}

	public class LayoutRebuilder
	{
		// Layout components hold values only: nothing is arranged, so a rebuild changes nothing.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}
