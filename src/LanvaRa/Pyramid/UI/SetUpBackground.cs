/*
 * Keeps a layout element's minimum height equal to this object's own height plus _offset. For
 * example, a height of 120 with an offset of 20 gives 140.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Pyramid.UI
{
    internal class SetUpBackground : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private LayoutElement _layoutElement;

        [SerializeField]
        private Scrollbar _scrollbar;

        [SerializeField]
        private RectTransform _textRectTransform;

        private float _lastTextHaight;

        [SerializeField]
        private float _offset;

        #endregion

        #region Methods

        void Update()
        {
            float height = ((RectTransform)transform).rect.height;
            // Writes only when the height has changed by more than Mathf.Epsilon, so the layout is
            // not dirtied every frame.
            if (Math.Abs(_lastTextHaight - height) > Mathf.Epsilon)
            {
                _layoutElement.minHeight = height + _offset;
                _lastTextHaight = height;
            }
        }

        #endregion
    }
}
