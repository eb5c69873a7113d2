// Stand-in for UnityEngine UI module: Canvas (screen-overlay sizing and scale factor), CanvasGroup, CanvasRenderer.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// A root canvas covers the screen: its RectTransform is sized to the screen divided by scaleFactor
	/// and scaled by it, so one canvas unit is scaleFactor screen pixels (screen-space overlay).
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : MonoBehaviour
	{
		private float _scaleFactor = 1f;

		public float scaleFactor
		{
			get => _scaleFactor;
			set
			{
				if (value > 0f)
				{
					_scaleFactor = value;
					Refresh();
				}
			}
		}

		/// <summary>
		/// Here it only resizes root canvases, while Unity's ForceUpdateCanvases also runs pending
		/// layout and graphic rebuilds.
		/// </summary>
		public static void ForceUpdateCanvases()
		{
			foreach (Canvas canvas in FindObjectsOfType<Canvas>())
			{
				canvas.Refresh();
			}
		}

		internal bool IsRoot => transform.parent == null || transform.parent.GetComponentsInParent<Canvas>(true).Length == 0;

		private void OnEnable() => Refresh();

		private void LateUpdate() => Refresh();

		internal void Refresh()
		{
			if (_gameObject == null || !isActiveAndEnabled || transform is not RectTransform rt || !IsRoot)
			{
				return;
			}
			float s = _scaleFactor;
			var half = new Vector2(0.5f, 0.5f);
			if (rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.zero || rt.pivot != half)
			{
				rt.anchorMin = Vector2.zero;
				rt.anchorMax = Vector2.zero;
				rt.pivot = half;
			}
			rt.localRotation = Quaternion.identity;
			rt.localScale = new Vector3(s, s, s);
			var size = new Vector2(Screen.width / s, Screen.height / s);
			if (rt.sizeDelta != size)
			{
				rt.sizeDelta = size;
			}
			rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		}
	}

	/// Alpha for fades; interactable and blocksRaycasts hold for every Selectable and Graphic below it.
	public sealed class CanvasGroup : Behaviour
	{
		private float _alpha = 1f;
		private bool _interactable = true;
		private bool _blocksRaycasts = true;

		public float alpha
		{
			get => _alpha;
			set => _alpha = Mathf.Clamp01(value);
		}

		public bool interactable
		{
			get => _interactable;
			set
			{
				if (_interactable != value)
				{
					_interactable = value;
					Changed();
				}
			}
		}

		public bool blocksRaycasts
		{
			get => _blocksRaycasts;
			set
			{
				if (_blocksRaycasts != value)
				{
					_blocksRaycasts = value;
					Changed();
				}
			}
		}

		private void Changed()
		{
			if (_gameObject == null)
			{
				return;
			}
			foreach (UIBehaviour b in GetComponentsInChildren<UIBehaviour>())
			{
				b.CanvasGroupChanged();
			}
		}

		// Whether every enabled group from this transform up allows it.
		internal static bool Allows(Transform from, Func<CanvasGroup, bool> allows)
		{
			// The walk always goes up to the root because this stub has no ignoreParentGroups,
			// which in Unity stops the walk at a group that sets it.
			for (Transform t = from; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !allows(group))
					{
						return false;
					}
				}
			}
			return true;
		}
	}

	/// <summary>
	/// This stub keeps only an alpha field, while Unity's CanvasRenderer also has SetAlpha,
	/// GetAlpha and the drawing calls.
	/// </summary>
	public sealed class CanvasRenderer : Component
	{
		internal float _alpha = 1f;
	}

	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum HorizontalWrapMode
	{
		Wrap = 0,
		Overflow = 1
	}

	public enum VerticalWrapMode
	{
		Truncate = 0,
		Overflow = 1
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}
}
