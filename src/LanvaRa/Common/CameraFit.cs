using UnityEngine;


namespace LanvaRa.Common
{
	/// <summary>
	/// Measures the orthographic camera's view in world units and reports when the screen turns.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class CameraFit : MonoBehaviour
	{
		private Camera _camera;
		private bool _isLandscape;

		public bool IsLandscape
		{
			get { return _isLandscape; }
		}

		public Vector2 SizeInUnits
		{
			get
			{
				float height = _camera.orthographicSize * 2f;
				return new Vector2(height * Screen.width / Screen.height, height);
			}
		}

		public void Init()
		{
			_camera = GetComponent<Camera>();
			_isLandscape = Screen.width > Screen.height;
		}

		private void Update()
		{
			if (_camera != null && (Screen.width > Screen.height) != _isLandscape)
			{
				_isLandscape = !_isLandscape;
				ServiceManager.Communicator.ChangeOrientation(_isLandscape);
			}
		}
	}
}
