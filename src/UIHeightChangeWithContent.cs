/*
 * Keeps a RectTransform's bottom edge matched to a content rect's bottom offset, pointing up or
 * down.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIHeightChangeWithContent : MonoBehaviour
{
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private bool isMoveVithContent;

    private float _startHeight = -1;

    public void HandleContentChanged(RectTransform content)
    {
        float contentHeight = content.offsetMin.y;
        if (_startHeight < 0)
        {
            _startHeight = _rectTransform.rect.height;
        }
        // Example: a content bottom offset of 120 gives 120 with the flag set and -120 without it.
        var side = isMoveVithContent == true ? 1 : -1;
        _rectTransform.offsetMin = new Vector2(_rectTransform.offsetMin.x, side * contentHeight);
    }
}
