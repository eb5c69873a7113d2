using UnityEngine;
using UnityEngine.EventSystems;

namespace LanvaRa.UI
{
    public class PhysicalDragThreshold : MonoBehaviour
    {
        #region Constants

        private const float _inchToCm = 2.54f;

        #endregion

        #region Inspector Fields

        [SerializeField]
        private EventSystem _eventSystem;
        [SerializeField]
        private float _dragThresholdCM = 0.5f;

        #endregion

        #region Methods

        private void Start()
        {
            if (_eventSystem == null)
            {
                _eventSystem = GetComponent<EventSystem>();
            }

            SetDragThreshold();
        }

        private void SetDragThreshold()
        {
            // A Screen.dpi of 0 (unknown) keeps the event system's own threshold.
            if (_eventSystem != null && Screen.dpi > 0)
            {
                // Converts centimetres to pixels through inches, e.g. 0.5 cm at 320 dpi gives 0.5
                // * 320 / 2.54 = 62.99, truncated to 62 px.
                _eventSystem.pixelDragThreshold = (int)(_dragThresholdCM * Screen.dpi / _inchToCm);
            }
        }
        
        #endregion
    }
}
