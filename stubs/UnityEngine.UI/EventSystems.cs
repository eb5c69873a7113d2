// Stand-in for UnityEngine.EventSystems: UIBehaviour, the EventSystem with its mouse input module (raycast, pointer down/up/click), pointer data and handlers.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual bool IsActive() => isActiveAndEnabled;

		protected virtual void OnCanvasGroupChanged()
		{
		}

		internal void CanvasGroupChanged() => OnCanvasGroupChanged();
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public InputButton button { get; set; } = InputButton.Left;
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		// Draw order inside the raycaster's canvas: higher is in front.
		public int depth;
	}

	/// Reads the primary mouse button each frame: a press raycasts every active GraphicRaycaster,
	/// sends OnPointerDown to the front-most handler, and the release sends OnPointerUp and, when
	/// released over the same object, OnPointerClick.
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_systems = new List<EventSystem>();

		static EventSystem()
		{
			Simulation.Resetting += () => s_systems.Clear();
		}

		/// <summary>
		/// This value is only stored; this stub sends no drag events, unlike Unity, whose input
		/// module uses it to decide when a drag starts.
		/// </summary>
		private int _pixelDragThreshold = 10;
		[NonSerialized]
		private PointerEventData _pointer;
		[NonSerialized]
		private GameObject _pressed;

		public static EventSystem current => s_systems.Count > 0 ? s_systems[0] : null;

		public int pixelDragThreshold
		{
			get => _pixelDragThreshold;
			set => _pixelDragThreshold = value;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_systems.Add(this);
		}

		protected override void OnDisable()
		{
			s_systems.Remove(this);
			_pressed = null;
			base.OnDisable();
		}

		public bool IsPointerOverGameObject()
		{
			// This stub raycasts afresh at the current mouse position, whereas Unity asks the
			// input module whether its last processed pointer was over an object.
			return RaycastFront(new PointerEventData(this) { position = Input.mousePosition }) != null;
		}

		/// <summary>
		/// This stub reads the mouse itself in Update with no input module, handles only the left
		/// button and ignores touches.
		/// </summary>
		protected virtual void Update()
		{
			if (current != this)
			{
				return;
			}
			_pointer ??= new PointerEventData(this);
			_pointer.position = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				GameObject hit = RaycastFront(_pointer);
				GameObject down = Execute<IPointerDownHandler>(hit, h => h.OnPointerDown(_pointer));
				_pressed = down ?? Handler<IPointerClickHandler>(hit);
			}
			if (Input.GetMouseButtonUp(0) && _pressed != null)
			{
				GameObject pressed = _pressed;
				_pressed = null;
				Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(_pointer));
				GameObject hit = RaycastFront(_pointer);
				if (hit != null && Handler<IPointerClickHandler>(hit) == pressed)
				{
					Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(_pointer));
				}
			}
		}

		// The front-most raycast target under the pointer over every active raycaster.
		private static GameObject RaycastFront(PointerEventData data)
		{
			var results = new List<RaycastResult>();
			foreach (GraphicRaycaster raycaster in FindObjectsOfType<GraphicRaycaster>())
			{
				if (raycaster.isActiveAndEnabled)
				{
					raycaster.Raycast(data, results);
				}
			}
			GameObject front = null;
			foreach (RaycastResult r in results)
			{
				// The front-most hit here is the one latest in hierarchy order across all
				// canvases, unlike Unity, which ranks hits by canvas sorting order and graphic
				// depth.
				if (front == null || DrawOrder(r.gameObject.transform, front.transform) > 0)
				{
					front = r.gameObject;
				}
			}
			return front;
		}

		// The first object from go up its parents with an active handler of T.
		private static GameObject Handler<T>(GameObject go) where T : class
		{
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
			{
				foreach (Component c in t.GetComponents<Component>())
				{
					if (c is T && (c is not Behaviour b || b.isActiveAndEnabled))
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		private static GameObject Execute<T>(GameObject go, Action<T> call) where T : class
		{
			GameObject target = Handler<T>(go);
			if (target == null)
			{
				return null;
			}
			foreach (Component c in target.GetComponents<Component>())
			{
				if (c is T handler && (c is not Behaviour b || b.isActiveAndEnabled))
				{
					call(handler);
				}
			}
			return target;
		}

		// Compares hierarchy draw order: positive when a is drawn after (in front of) b.
		internal static int DrawOrder(Transform a, Transform b)
		{
			List<int> pa = Path(a);
			List<int> pb = Path(b);
			for (int i = 0; i < Math.Min(pa.Count, pb.Count); i++)
			{
				if (pa[i] != pb[i])
				{
					return pa[i].CompareTo(pb[i]);
				}
			}
			return pa.Count.CompareTo(pb.Count);
		}

		private static List<int> Path(Transform t)
		{
			var path = new List<int>();
			for (; t != null; t = t.parent)
			{
				path.Insert(0, t.GetSiblingIndex());
			}
			return path;
		}
	}
}
