/*
 * On screens narrower than 0.7 width-to-height, moves the rect's horizontal anchors outward,
 * zeroes its offsets so it fills the anchors, and rebuilds the layout at once.
 */
namespace LanvaRa.Klondike.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    internal class SetAnchors : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _rectTransform;

        private void Awake()
        {
            var ratio = (float)Screen.width / (float)Screen.height;
            if (ratio < 0.7f)
            {
                var r = ratio * ratio / 0.75f;

                // anchorMax goes first because it reads the unscaled anchorMin.x. For example,
                // ratio 0.5 gives r 0.333, and anchorMin.x 0.1 becomes 0.033 with a max of 0.967.
                _rectTransform.anchorMax = new Vector2(1 - r * _rectTransform.anchorMin.x, _rectTransform.anchorMax.y);
                _rectTransform.anchorMin = new Vector2(r * _rectTransform.anchorMin.x, _rectTransform.anchorMin.y);

                _rectTransform.offsetMin = Vector2.zero;
                _rectTransform.offsetMax = Vector2.zero;

                LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTransform);
            }
        }
    }
}
