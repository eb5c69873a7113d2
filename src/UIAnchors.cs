/*
 * Raises the bottom edge of an assigned RectTransform above a given content height.
 * HandleContentChanged logs the height, then for a Bottom anchor sets offsetMin.y to height plus
 * _offset, so 120 and 8 give 128; a Top anchor changes nothing.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIAnchors : MonoBehaviour
{
    public enum Anchor
    {
        Top,
        Bottom
    }

    [SerializeField]
    private Anchor _anchor;

    [SerializeField]
    private RectTransform _rectTransform;

    [SerializeField]
    private float _offset;

    public void HandleContentChanged(float height)
    {
        Debug.LogWarning("Height " + height);
        switch (_anchor)
        {
            case Anchor.Top:
                break;
            case Anchor.Bottom:
                _rectTransform.offsetMin = new Vector2(_rectTransform.offsetMin.x, height + _offset);
                break;
            default:
                Debug.LogWarning("Not supported achor type: " + _anchor);
                break;
        }
    }
}
