/*
 * Sets a RectTransform's horizontal anchors, keeping the vertical ones, and recenters it
 * horizontally.
 */
using UnityEngine;

namespace LanvaRa.UI
{
    public class UILayoutElement : MonoBehaviour
    {
        public void SetAnchors(float anchorMinX, float anchorMaxX)
        {
            // The cast throws if this object has a plain Transform.
            RectTransform rectTransform = (RectTransform)transform;
            // Example: SetAnchors(0.25, 0.75) spans the middle half of the parent's width.
            rectTransform.anchorMin = new Vector2(anchorMinX, rectTransform.anchorMin.y);
            rectTransform.anchorMax = new Vector2(anchorMaxX, rectTransform.anchorMax.y);
            rectTransform.anchoredPosition = new Vector2(0, rectTransform.anchoredPosition.y);
        }
    }
}
