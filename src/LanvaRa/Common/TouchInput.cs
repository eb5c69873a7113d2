/*
 * Turns the mouse pointer into touch events on the game board. A press outside the UI picks the
 * ITouchInput collider with the smallest z under the pointer and reports TouchDown. While the
 * button is held, the target gets drag calls. Release sends OnTouchUp, or a background click if
 * nothing was hit. A separate countdown reports TouchTimePassed once; pausing stops pointer
 * handling but not the countdown.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace LanvaRa.Common
{
	/// <summary>
	/// Turns the pointer into touch down, drag and up on the nearest ITouchInput collider under it.
	/// A tap that hits nothing is a click on the background.
	/// </summary>
	public class TouchInput : MonoBehaviour, ITouchInputHandledEvents
	{
		private ITouchInput _target;
		private Vector3 _downPosition;
		private bool _isPressed;
		private bool _isPause;
		private bool _isCheckTouchTime;
		/// <summary>
		/// Seconds since the countdown started or since the last press, because a press sets it
		/// back to zero.
		/// </summary>
		private float _touchWaitTime;
		private float _touchTime;

		public void HandlePause(bool isPause)
		{
			_isPause = isPause;
		}

		public void HandleStartCheckTouchTime(float waitTime)
		{
			_isCheckTouchTime = true;
			_touchWaitTime = waitTime;
			_touchTime = 0;
		}

		public void HandleStopCheckTouchTime()
		{
			_isCheckTouchTime = false;
		}

		private void Update()
		{
			if (_isCheckTouchTime)
			{
				_touchTime += Time.deltaTime;
				if (_touchTime >= _touchWaitTime)
				{
					_isCheckTouchTime = false;
					ServiceManager.Communicator.TouchTimePassed();
				}
			}

			if (_isPause || Camera.main == null)
			{
				return;
			}

			Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Zeroing z keeps the drag offset on the board plane.
			position.z = 0;

			if (Input.GetMouseButtonDown(0) && !IsPointerOverUI())
			{
				_isPressed = true;
				_touchTime = 0;
				_downPosition = position;
				_target = FindTarget(position);
				ServiceManager.Communicator.TouchDown();
				if (_target != null)
				{
					_target.OnTouchDown(position);
				}
			}
			else if (_isPressed && Input.GetMouseButtonUp(0))
			{
				Release(position);
			}
			else if (_isPressed && _target != null)
			{
				// The target gets the offset from the press point and a callback that ends the
				// press early at the current position.
				_target.OnTouchDrag(position, position - _downPosition, () => Release(position));
			}
		}

		private void Release(Vector3 position)
		{
			_isPressed = false;
			ITouchInput target = _target;
			_target = null;
			if (target != null)
			{
				target.OnTouchUp(position);
			}
			else
			{
				ServiceManager.Communicator.BackgroundClicked();
			}
		}

		private static bool IsPointerOverUI()
		{
			return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
		}

		private static ITouchInput FindTarget(Vector3 position)
		{
			ITouchInput target = null;
			float nearest = float.MaxValue;
			foreach (Collider2D hit in Physics2D.OverlapPointAll(position))
			{
				var touchInput = hit.GetComponent<ITouchInput>();
				// Smallest z wins: hits at z -0.2 and -0.5 give the -0.5 one.
				if (touchInput != null && hit.transform.position.z < nearest)
				{
					target = touchInput;
					nearest = hit.transform.position.z;
				}
			}

			return target;
		}
	}
}
