/*
 * Makes one RectTransform follow a content rect along one chosen edge. HandleContentChanged moves
 * the top edge for Top, sets height and optional centered width for Bottom, and sets the x
 * position for Right; Left falls to the warning.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(LayoutElement))]
public class UIContentAnchors : MonoBehaviour
{
    public enum Anchor
    {
        Top,
        Bottom,
        Left,
        Right,
    }

    [SerializeField] private Anchor _anchor;
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private LayoutElement _layoutElement;

    public virtual void HandleContentChanged(RectTransform content,
        float screenWidth, Vector2 offsetMaxScaledWithoutIgnore)
    {
        // The item takes the full screen width unless the preferred width is positive and
        // narrower.
        float itemWidth = screenWidth;
        if (_layoutElement.preferredWidth > 0 && _layoutElement.preferredWidth < screenWidth)
        {
            itemWidth = _layoutElement.preferredWidth;
        }

        Debug.Log(content.offsetMin + " " + content.offsetMax);
        switch (_anchor)
        {
            case Anchor.Top:
                _rectTransform.offsetMax = new Vector2(_rectTransform.offsetMax.x,
                    content.offsetMax.y);
                break;
            case Anchor.Bottom:
                // Height becomes the layout's minHeight plus the content's bottom offset.
                _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, 
                    _layoutElement.minHeight + content.offsetMin.y);
                if (_layoutElement.preferredWidth > 0)
                {
                    // Example: screen 1080 and preferred 800 give insets of 140 on each side; a
                    // preferred width of 1080 or more gives 0.
                    _rectTransform.offsetMin = new Vector2((screenWidth - itemWidth) / 2,
                        _rectTransform.offsetMin.y);
                    _rectTransform.offsetMax = new Vector2(-(screenWidth - itemWidth) / 2,
                        _rectTransform.offsetMax.y);
                }
                break;
            case Anchor.Right:
                _rectTransform.anchoredPosition = new Vector2(offsetMaxScaledWithoutIgnore.x,
                    _rectTransform.anchoredPosition.y);
                break;
            default:
                Debug.LogWarning("Not supported achor type: " + _anchor);
                break;
        }
    }
}
