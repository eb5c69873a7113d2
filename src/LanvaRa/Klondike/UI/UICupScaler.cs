/*
 * Shrinks the cup evenly when its rect is under 230 units tall; for example, a height of 115 gives
 * scale 0.5. Taller rects keep scale 1.
 */
namespace LanvaRa.Klondike.UI
{
    using UnityEngine;

    internal class UICupScaler : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _rectTransform;

        public void CalcScale()
        {
            var height = this._rectTransform.rect.height;
            var scale = 1f;
            if (height < 230)
            {
                scale = height / 230;
            }

            this._rectTransform.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
