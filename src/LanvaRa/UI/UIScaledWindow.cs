using System;
using UnityEngine;
using LanvaRa.Common;

namespace LanvaRa.UI
{
    public class UIScaledWindow : UIWindow
    {
        [SerializeField]
        private RectTransform _window;
        [SerializeField]
        private float _offsetPercent = 0.03f;

        public override void Open(Action done)
        {
            base.Open(done);
            SetUpWindowSize();
        }

        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);
            SetUpWindowSize();
        }

        /// <summary>
        /// Height is checked first; width is checked only when the height fits. Scale is the ratio
        /// minus the offset, e.g. 900/1000 - 0.03 = 0.87. rect ignores localScale, so reapplying
        /// never compounds.
        /// When both overflow, the smaller ratio is taken.
        /// </summary>
        private void SetUpWindowSize()
        {
            if(ContentRectTransform.rect.height < _window.rect.height)
            {
                var scale = Mathf.Min(ContentRectTransform.rect.height / _window.rect.height, ContentRectTransform.rect.width / _window.rect.width) - _offsetPercent;
                _window.localScale = new Vector3(scale, scale, 1);
            }
            else if (ContentRectTransform.rect.width < _window.rect.width)
            {
                var scale = ContentRectTransform.rect.width / _window.rect.width - _offsetPercent;
                _window.localScale = new Vector3(scale, scale, 1);
            }
            else
            {
                _window.localScale = Constants.Vector3Consts.One;
            }
        }
    }
}
