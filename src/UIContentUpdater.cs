/*
 * Applies new offsets to a content rect, then tells each anchored object and each height follower
 * to adjust to it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIContentUpdater : MonoBehaviour
{
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private UIContentAnchors[] _updatedObjects;
    [SerializeField] private UIHeightChangeWithContent[] _changeHeightObjects;

    public void HandleChanges(Vector2 offsetMinScaled, Vector2 offsetMaxScaled, 
        float screenWidth, Vector2 offsetMaxScaledWithoutIgnore)
    {
        // The offsets are set before anyone is notified, since both groups read them from this
        // RectTransform.
        _rectTransform.offsetMin = offsetMinScaled;
        _rectTransform.offsetMax = offsetMaxScaled;
        
        for (int i = 0; i < _updatedObjects.Length; i++)
        {
            _updatedObjects[i].HandleContentChanged(_rectTransform, screenWidth,
                offsetMaxScaledWithoutIgnore);
        }

        for (int i = 0; i < _changeHeightObjects.Length; i++)
        {
            _changeHeightObjects[i].HandleContentChanged(_rectTransform);
        }
    }
}
