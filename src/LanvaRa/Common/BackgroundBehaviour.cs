/*
 * Picks a background sprite from a serialized list, using GameSettings.Background as the index. It
 * also resizes the renderer to cover the orthographic camera view. Start and
 * HandleChangeBackgroundType both pick the sprite the same way, and subclasses can override either
 * step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
    public class BackgroundBehaviour : MonoBehaviour, IBackgroundHandledEvents
    {
        protected SpriteRenderer _renderer;

        [SerializeField]
        private List<Sprite> _backTiles;

        protected virtual void Start()
        {
            _renderer = GetComponent<SpriteRenderer>();

            if (_backTiles != null && _backTiles.Count > 0)
            {
                // The enum value is used directly as the list index, so the list order must follow
                // the enum. A value at or past Count throws.
                _renderer.sprite = _backTiles[(int)GameSettings.Background];
            }
        }
        
        [ContextMenu("ChangeOrientation")]
        public virtual void HandleChangeOrientation()
        {
            if (Camera.main != null)
            {
                float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
                // Width comes from height times the screen aspect. For example, orthographicSize 5
                // gives a height of 10, and on a 1920x1080 screen the width is 10 / 1080 * 1920 ≈
                // 17.78.
                float worldScreenWidth = (worldScreenHeight / Screen.height) * Screen.width;
                // Each dimension gets 0.1 world units added. A Camera.main of null leaves the size
                // unchanged.
                _renderer.size = new Vector2(worldScreenWidth + 0.1f, worldScreenHeight + 0.1f);
            }
        }

        public virtual void HandleChangeBackgroundType()
        {
            if (_backTiles != null && _backTiles.Count > 0)
            {
                _renderer.sprite = _backTiles[(int)GameSettings.Background];
            }
        }

        public void HandleStopSplashAnim(System.Action done)
        {
        }
    }
}
