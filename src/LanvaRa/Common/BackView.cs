/*
 * Shows one sprite through the SpriteRenderer on the same object. Awake caches that renderer, and
 * Setup and SortingOrder then write to it.
 */
using UnityEngine;

namespace LanvaRa.Common
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class BackView : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;

        #region Design-time fields

        /// <summary>
        /// This property is write-only. Awake must have run before it is set, because the renderer
        /// field is null until then.
        /// </summary>
        public int SortingOrder
        {
            set
            {
                _spriteRenderer.sortingOrder = value;
            }
        }

        #endregion Design-time fields

        void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void Setup(Sprite sprite)
        {
            _spriteRenderer.sprite = sprite;
        }


    }
}
