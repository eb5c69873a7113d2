/*
 * A dimming overlay image: Activate fades it to a given alpha or to 0 and makes it catch raycasts
 * only while on. HandleButtonClicked raises OnClick for any subscribers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using LanvaRa.Common;

namespace LanvaRa.UI
{
    [RequireComponent(typeof(Image), typeof(Button))]
    public class UIFade : MonoBehaviour
    {
        [SerializeField] private Image _image;

        public event Action OnClick;

        public void Activate(bool value, float fadeTo = Constants.UI.WindowFade)
        {
            _image.raycastTarget = value;
            // SetUpdate(true) makes the fade ignore Time.timeScale, so it still runs while the
            // game is paused.
            _image.DOFade(value ? fadeTo : 0, Constants.UI.WindowTime).SetEase(Ease.Linear).SetUpdate(true);
        }

        public void HandleButtonClicked()
        {
            if (OnClick != null)
            {
                OnClick();
            }
        }
    }
}
