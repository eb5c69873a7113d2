// Stand-in for UnityEngine.UI graphics: Graphic (color, raycast target, screen hit test), Image, Text, VertexHelper and GraphicRaycaster.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		private Color _color = Color.white;
		private bool _raycastTarget = true;

		public virtual Color color
		{
			get => _color;
			set
			{
				_color = value;
				SetVerticesDirty();
			}
		}

		public virtual bool raycastTarget
		{
			get => _raycastTarget;
			set => _raycastTarget = value;
		}

		public RectTransform rectTransform => transform as RectTransform;

		// Nothing is drawn, so there is no mesh or material to rebuild.
		public virtual void SetVerticesDirty()
		{
		}

		public virtual void SetMaterialDirty()
		{
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}

		// Overlay canvases put world space in screen pixels, so the world corners are the screen rect.
		internal bool Contains(Vector2 screenPoint)
		{
			RectTransform rt = rectTransform;
			if (rt == null)
			{
				return false;
			}
			var corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
			foreach (Vector3 c in corners)
			{
				xMin = Math.Min(xMin, c.x);
				yMin = Math.Min(yMin, c.y);
				xMax = Math.Max(xMax, c.x);
				yMax = Math.Max(yMax, c.y);
			}
			return screenPoint.x >= xMin && screenPoint.x <= xMax && screenPoint.y >= yMin && screenPoint.y <= yMax;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		private Sprite _sprite;
		private float _fillAmount = 1f;
		private bool _fillClockwise = true;

		public Sprite sprite
		{
			get => _sprite;
			set => _sprite = value;
		}

		public float fillAmount
		{
			get => _fillAmount;
			set => _fillAmount = Mathf.Clamp01(value);
		}

		public bool fillClockwise
		{
			get => _fillClockwise;
			set => _fillClockwise = value;
		}

		// Sizes the rect to the sprite's pixel size (100 pixels per unit is one canvas unit per pixel).
		public void SetNativeSize()
		{
			if (_sprite == null)
			{
				return;
			}
			RectTransform rt = rectTransform;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = _sprite.rect.size * (100f / _sprite.pixelsPerUnit);
		}
	}

	public class Text : MaskableGraphic
	{
		private TextAnchor _alignment = TextAnchor.UpperLeft;
		private HorizontalWrapMode _horizontalOverflow = HorizontalWrapMode.Wrap;
		private VerticalWrapMode _verticalOverflow = VerticalWrapMode.Truncate;
		private FontStyle _fontStyle = FontStyle.Normal;

		public TextAnchor alignment
		{
			get => _alignment;
			set => _alignment = value;
		}

		public HorizontalWrapMode horizontalOverflow
		{
			get => _horizontalOverflow;
			set => _horizontalOverflow = value;
		}

		public VerticalWrapMode verticalOverflow
		{
			get => _verticalOverflow;
			set => _verticalOverflow = value;
		}

		public FontStyle fontStyle
		{
			get => _fontStyle;
			set => _fontStyle = value;
		}
	}

	public class VertexHelper
	{
		private readonly List<Vector3> _positions = new List<Vector3>();

		public void Clear() => _positions.Clear();
	}

	/// Hits the graphics of its own canvas under a screen point: active, raycast targets, not under a
	/// group that stops raycasts; front-most first.
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null)
			{
				return;
			}
			var hits = new List<RaycastResult>();
			Graphic[] graphics = GetComponentsInChildren<Graphic>();
			for (int i = 0; i < graphics.Length; i++)
			{
				Graphic g = graphics[i];
				if (!g.raycastTarget || !g.isActiveAndEnabled || g.GetComponentInParent<Canvas>() != canvas)
				{
					continue;
				}
				if (g.Contains(eventData.position) && CanvasGroup.Allows(g.transform, cg => cg.blocksRaycasts))
				{
					hits.Add(new RaycastResult { gameObject = g.gameObject, depth = i });
				}
			}
			hits.Sort((a, b) => b.depth.CompareTo(a.depth));
			resultAppendList.AddRange(hits);
		}
	}
}
