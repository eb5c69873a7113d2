// Stand-in for UnityEngine: Transform hierarchy with real pose composition, and RectTransform layout maths.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		internal virtual Vector3 GetLocalPosition() => _localPosition;

		internal virtual void SetLocalPosition(Vector3 value) => _localPosition = value;

		public Vector3 localPosition
		{
			get => GetLocalPosition();
			set => SetLocalPosition(value);
		}

		public Quaternion localRotation
		{
			get => _localRotation;
			set => _localRotation = value.Normalized();
		}

		public Vector3 localScale
		{
			get => _localScale;
			set => _localScale = value;
		}

		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		public Vector3 localEulerAngles
		{
			get => _localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value);
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = _localRotation * Vector3.Scale(_localScale, point) + localPosition;
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
			Vector3 v = Quaternion.Inverse(_localRotation) * (inParent - localPosition);
			return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		}

		private static float Div(float a, float b) => Math.Abs(b) < 1e-12f ? 0f : a / b;

		public Transform parent
		{
			get => _parent;
			set => SetParent(value, true);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null)
				{
					t = t._parent;
				}
				return t;
			}
		}

		public int childCount => _children.Count;

		public Transform GetChild(int index) => _children[index];

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent is not null && parent._destroyed)
			{
				parent = null;
			}
			if (ReferenceEquals(parent, _parent))
			{
				return;
			}
			for (Transform t = parent; t != null; t = t._parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot make a transform a child of itself.");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = _gameObject.activeInHierarchy;
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
			if (worldPositionStays)
			{
				rotation = worldRot;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
				position = worldPos;
			}
			(this as RectTransform)?.NotifyDimensions();
			bool isActive = _gameObject.activeInHierarchy;
			if (wasActive != isActive)
			{
				Player.ActivationChanged(this, isActive);
			}
		}

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current._children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public int GetSiblingIndex() => _parent == null ? Player.RootIndex(this) : _parent._children.IndexOf(this);

		/// <summary>
		/// On a root transform this stub returns without moving anything, unlike Unity, which
		/// reorders the scene's root objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (_parent == null)
			{
				return;
			}
			List<Transform> list = _parent._children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < _children.Count; i++)
			{
				yield return _children[i];
			}
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		public enum Edge
		{
			Left = 0,
			Right = 1,
			Top = 2,
			Bottom = 3
		}

		private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 _pivot = new Vector2(0.5f, 0.5f);
		private Vector2 _anchoredPosition;
		private Vector2 _sizeDelta = new Vector2(100f, 100f);
		private Rect _lastRect;

		internal RectTransform()
		{
		}

		// Takes the place of the plain Transform a GameObject started with.
		internal void TakeOver(Transform old)
		{
			_localRotation = old._localRotation;
			_localScale = old._localScale;
			_localPosition = old._localPosition;
			_anchoredPosition = new Vector2(old._localPosition.x, old._localPosition.y);
			_parent = old._parent;
			if (_parent != null)
			{
				_parent._children[_parent._children.IndexOf(old)] = this;
			}
			foreach (Transform child in old._children)
			{
				child._parent = this;
				_children.Add(child);
			}
			old._children.Clear();
			old._parent = null;
			_lastRect = rect;
		}

		internal void CopyLayout(RectTransform other)
		{
			_anchorMin = other._anchorMin;
			_anchorMax = other._anchorMax;
			_pivot = other._pivot;
			_anchoredPosition = other._anchoredPosition;
			_sizeDelta = other._sizeDelta;
		}

		private Rect ParentRect => _parent is RectTransform prt ? prt.rect : new Rect(0f, 0f, 0f, 0f);

		private Vector2 AnchorReference
		{
			get
			{
				if (_parent is not RectTransform)
				{
					return Vector2.zero;
				}
				Rect pr = ParentRect;
				Vector2 a = _anchorMin + Vector2.Scale(_anchorMax - _anchorMin, _pivot);
				return pr.position + Vector2.Scale(pr.size, a);
			}
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 p = AnchorReference + _anchoredPosition;
			return new Vector3(p.x, p.y, _localPosition.z);
		}

		internal override void SetLocalPosition(Vector3 value)
		{
			_anchoredPosition = new Vector2(value.x, value.y) - AnchorReference;
			_localPosition.z = value.z;
		}

		public Rect rect
		{
			get
			{
				Vector2 size = Vector2.Scale(ParentRect.size, _anchorMax - _anchorMin) + _sizeDelta;
				return new Rect(-Vector2.Scale(_pivot, size), size);
			}
		}

		public Vector2 anchorMin
		{
			get => _anchorMin;
			set
			{
				_anchorMin = value;
				NotifyDimensions();
			}
		}

		public Vector2 anchorMax
		{
			get => _anchorMax;
			set
			{
				_anchorMax = value;
				NotifyDimensions();
			}
		}

		public Vector2 pivot
		{
			get => _pivot;
			set
			{
				_pivot = value;
				NotifyDimensions();
			}
		}

		public Vector2 anchoredPosition
		{
			get => _anchoredPosition;
			set => _anchoredPosition = value;
		}

		public Vector2 sizeDelta
		{
			get => _sizeDelta;
			set
			{
				_sizeDelta = value;
				NotifyDimensions();
			}
		}

		public Vector2 offsetMin
		{
			get => _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
			set
			{
				Vector2 change = value - offsetMin;
				_sizeDelta -= change;
				_anchoredPosition += Vector2.Scale(change, Vector2.one - _pivot);
				NotifyDimensions();
			}
		}

		public Vector2 offsetMax
		{
			get => _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
			set
			{
				Vector2 change = value - offsetMax;
				_sizeDelta += change;
				_anchoredPosition += Vector2.Scale(change, _pivot);
				NotifyDimensions();
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Vector2 sd = _sizeDelta;
			sd[i] = size - ParentRect.size[i] * (_anchorMax[i] - _anchorMin[i]);
			sizeDelta = sd;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			float anchor = end ? 1f : 0f;
			_anchorMin[i] = anchor;
			_anchorMax[i] = anchor;
			_sizeDelta[i] = size;
			_anchoredPosition[i] = end ? -inset - size * (1f - _pivot[i]) : inset + size * _pivot[i];
			NotifyDimensions();
		}

		private void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		/// <summary>
		/// A null array or one shorter than four throws here, unlike Unity, which logs an error and
		/// returns.
		/// </summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}

		// Sends OnRectTransformDimensionsChange to this object and to children whose rect changed.
		internal void NotifyDimensions()
		{
			if (_gameObject == null)
			{
				return;
			}
			Rect r = rect;
			if (r != _lastRect)
			{
				_lastRect = r;
				Player.SendToObject(_gameObject, "OnRectTransformDimensionsChange");
			}
			foreach (Transform child in _children.ToArray())
			{
				(child as RectTransform)?.NotifyDimensions();
			}
		}
	}
}
