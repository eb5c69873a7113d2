/*
 * Animates the cross-promotion popup with DOTween: Show fills the labels and icon from a
 * PromoModel, then fades the background in and scales the window up; Hide scales it down, fades
 * the background and deactivates the object before calling back. Both go through CompleteSequence,
 * so only one sequence runs at a time.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.CrossPromo
{
	public class PromoView : MonoBehaviour
	{
		[SerializeField]
		private Image _background;

		[SerializeField]
		private RectTransform _window;

		[SerializeField]
		private TextMeshProUGUI _title; 

		[SerializeField]
		private Image _icon;

		[SerializeField]
		private Sprite _defaultIcon;

		[SerializeField]
		private TextMeshProUGUI _description;

		[SerializeField]
		private TextMeshProUGUI _cancelLabel;

		[SerializeField]
		private TextMeshProUGUI _okLabel;

		private Sequence _sequence;

		private void CompleteSequence(Action done)
		{
			// Completing with callbacks runs a pending Hide's OnComplete, deactivating the object
			// and firing its callback before the new sequence starts.
			if (_sequence != null && _sequence.IsPlaying())
				_sequence.Complete(true);

			_sequence = DOTween.Sequence();

			done?.Invoke();
		}

		public void Show(PromoModel model)
		{
			_title.text = model.Title;
			_description.text = model.Description;
			_icon.sprite = model.Icon == null ? _defaultIcon : model.Icon;
			_okLabel.text = model.OkText;
			_cancelLabel.text = model.CancelText;

			CompleteSequence(() =>
				{
					_sequence
						.Append(_background.DOFade(0.65f, 0.2f).SetEase(Ease.Linear))
						.AppendInterval(1)
						.Append(_window.DOScale(Vector3.one, 0.75f).SetEase(Ease.OutElastic, 1.75f, 1.75f));
				}
			);
			// Activated after CompleteSequence, since completing a running Hide deactivates it.
			gameObject.SetActive(true);
		}

		public void Hide(Action done)
		{
			CompleteSequence(
				() =>
				{
					// Inserted at 0.55 s with a 0.2 s length, the background fade ends at 0.75 s
					// together with the scale.
					_sequence
						.Append(_window.DOScale(Vector3.zero, 0.75f).SetEase(Ease.InElastic, 1.5f, 0.75f))
						.Insert(0.55f, _background.DOFade(0, 0.2f).SetEase(Ease.Linear))
						.OnComplete(
							() =>
							{
								gameObject.SetActive(false);
								done?.Invoke();
							}
						)
					;
				}
			);
		}
	}
}
