// Stand-in for UnityEngine.UI selectables: Selectable (interactable with canvas groups, state transitions), Button, Toggle, ToggleGroup, Slider, Scrollbar.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's ColorBlock also has selectedColor, colorMultiplier and fadeDuration; this stub has
	/// only the four colors, with Unity's default values.
	/// </summary>
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }

		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			normalColor = new Color(1f, 1f, 1f, 1f),
			highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
			pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f),
			disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f)
		};
	}

	/// Interactable only while its own flag and every enabled CanvasGroup above allow it; the state
	/// (Normal, Pressed, Disabled) goes to DoStateTransition when it may have changed.
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public enum Transition
		{
			None = 0,
			ColorTint = 1,
			SpriteSwap = 2,
			Animation = 3
		}

		protected enum SelectionState
		{
			Normal = 0,
			Highlighted = 1,
			Pressed = 2,
			Selected = 3,
			Disabled = 4
		}

		private bool _interactable = true;
		private Transition _transition = Transition.ColorTint;
		private ColorBlock _colors = ColorBlock.defaultColorBlock;
		[NonSerialized]
		private bool _isPointerDown;
		[NonSerialized]
		private bool _groupsAllow = true;

		public bool interactable
		{
			get => _interactable;
			set
			{
				if (_interactable != value)
				{
					_interactable = value;
					OnSetProperty();
				}
			}
		}

		public Transition transition
		{
			get => _transition;
			set => _transition = value;
		}

		public ColorBlock colors
		{
			get => _colors;
			set => _colors = value;
		}

		/// <summary>
		/// Unlike Unity, which also gives Highlighted and Selected from hover and selection, this
		/// stub gives only Disabled, Pressed or Normal.
		/// </summary>
		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable())
				{
					return SelectionState.Disabled;
				}
				return _isPointerDown ? SelectionState.Pressed : SelectionState.Normal;
			}
		}

		public virtual bool IsInteractable() => _interactable && CanvasGroup.Allows(transform, g => g.interactable);

		protected override void OnEnable()
		{
			base.OnEnable();
			_isPointerDown = false;
			_groupsAllow = CanvasGroup.Allows(transform, g => g.interactable);
			DoStateTransition(currentSelectionState, true);
		}

		protected override void OnDisable()
		{
			_isPointerDown = false;
			DoStateTransition(SelectionState.Normal, true);
			base.OnDisable();
		}

		protected override void OnCanvasGroupChanged()
		{
			bool allow = CanvasGroup.Allows(transform, g => g.interactable);
			if (allow != _groupsAllow)
			{
				_groupsAllow = allow;
				OnSetProperty();
			}
		}

		// Nothing is drawn here; subclasses may recolor their graphics.
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
		}

		/// <summary>
		/// Any pointer button presses here, while Unity ignores all but the left button; the same
		/// holds for OnPointerUp and for the Button and Toggle clicks.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			_isPointerDown = true;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			_isPointerDown = false;
			EvaluateAndTransitionToSelectionState();
		}

		private void EvaluateAndTransitionToSelectionState()
		{
			if (IsActive() && IsInteractable())
			{
				DoStateTransition(currentSelectionState, false);
			}
		}

		private void OnSetProperty() => DoStateTransition(currentSelectionState, false);
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		private ButtonClickedEvent _onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get => _onClick;
			set => _onClick = value;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				_onClick.Invoke();
			}
		}
	}

	/// isOn raises onValueChanged only when the value changes; in a ToggleGroup, turning one on turns
	/// the others off, and without allowSwitchOff the last one on stays on.
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		private bool _isOn;
		private ToggleGroup _group;

		public bool isOn
		{
			get => _isOn;
			set => Set(value, true);
		}

		public ToggleGroup group
		{
			get => _group;
			set => SetToggleGroup(value, true);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(_group, false);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}

		internal void Set(bool value, bool sendCallback)
		{
			if (_isOn == value)
			{
				return;
			}
			_isOn = value;
			if (_group != null && _group.isActiveAndEnabled && IsActive())
			{
				if (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff))
				{
					_isOn = true;
					_group.NotifyToggleOn(this, sendCallback);
				}
			}
			if (sendCallback)
			{
				onValueChanged?.Invoke(_isOn);
			}
		}

		private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (_group != null)
			{
				_group.UnregisterToggle(this);
			}
			if (setMemberValue)
			{
				_group = newGroup;
			}
			if (newGroup != null && IsActive())
			{
				newGroup.RegisterToggle(this);
				if (_isOn)
				{
					newGroup.NotifyToggleOn(this);
				}
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		private bool _allowSwitchOff;
		[NonSerialized]
		private readonly List<Toggle> _toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get => _allowSwitchOff;
			set => _allowSwitchOff = value;
		}

		protected override void Start()
		{
			EnsureValidState();
			base.Start();
		}

		internal void RegisterToggle(Toggle toggle)
		{
			if (!_toggles.Contains(toggle))
			{
				_toggles.Add(toggle);
			}
		}

		internal void UnregisterToggle(Toggle toggle) => _toggles.Remove(toggle);

		internal bool AnyTogglesOn() => _toggles.Exists(t => t.isOn);

		/// <summary>
		/// Unlike Unity, which throws ArgumentException for a toggle not registered in this group,
		/// this stub takes any toggle.
		/// </summary>
		internal void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle other in _toggles.ToArray())
			{
				if (other != toggle)
				{
					other.Set(false, sendCallback);
				}
			}
		}

		// Without allowSwitchOff exactly one toggle is on: the first one, if none or several are.
		private void EnsureValidState()
		{
			if (!_allowSwitchOff && !AnyTogglesOn() && _toggles.Count != 0)
			{
				_toggles[0].isOn = true;
				NotifyToggleOn(_toggles[0]);
			}
			List<Toggle> on = _toggles.FindAll(t => t.isOn);
			if (on.Count > 1)
			{
				NotifyToggleOn(on[0]);
			}
		}
	}

	public class Slider : Selectable
	{
		private float _maxValue = 1f;
		private float _value;

		public float maxValue
		{
			get => _maxValue;
			set
			{
				if (_maxValue != value)
				{
					_maxValue = value;
					this.value = _value;
				}
			}
		}

		/// <summary>
		/// Unity's Slider also has minValue and raises onValueChanged when the value changes; here
		/// the floor is fixed at 0 and no event fires.
		/// </summary>
		public float value
		{
			get => _value;
			set => _value = Mathf.Clamp(value, 0f, _maxValue);
		}
	}

	public class Scrollbar : Selectable
	{
		private float _value;
		private float _size = 0.2f;

		/// <summary>
		/// Unlike Unity, setting the value raises no onValueChanged event and is not rounded to
		/// steps.
		/// </summary>
		public float value
		{
			get => _value;
			set => _value = Mathf.Clamp01(value);
		}

		public float size
		{
			get => _size;
			set => _size = Mathf.Clamp01(value);
		}

		// The handle is not drawn, so there is nothing to finish after a graphic update.
		public virtual void GraphicUpdateComplete()
		{
		}
	}
}
