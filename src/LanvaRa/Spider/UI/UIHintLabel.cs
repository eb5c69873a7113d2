/*
 * Fades a localized hint in and out on a text label. ShowHintText chooses the term from the hint
 * type and fades in; Clear fades out and empties the text once the fade ends. For tap-to-continue,
 * a coroutine keeps alternating the fades until another hint or Clear stops it.
 */
using DG.Tweening;
using I2.Loc;
using LanvaRa.Common;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Spider.UI
{
	[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
	public class UIHintLabel : MonoBehaviour
	{
		[SerializeField]
		private Localize _localize;

		private TMPro.TextMeshProUGUI _hintText;
		/// <summary>
		/// The running fade, killed before each new one starts so the two don't compete over alpha.
		/// </summary>
		private Tweener _fadeTweener;
		
		/// <summary>
		/// True while tap-to-continue flashes; it stops FadeComplete from emptying the text between
		/// flashes.
		/// </summary>
		private bool _isFlashAnim;

		private void Awake()
		{
			_hintText = GetComponent<TMPro.TextMeshProUGUI>();
		}

		private void Start()
		{
			// The label starts fully transparent.
			_hintText.color = new Color(_hintText.color.r, _hintText.color.g, _hintText.color.b, 0);
		}

		/// <summary>
		/// parameters[0] is the HintType; a Move hint also takes its number and the count of hints.
		/// Tap to continue flashes until cleared.
		/// </summary>
		public void ShowHintText(params object[] parameters)
		{
			var hintType = (HintType)parameters[0];
			switch (hintType)
			{
				case HintType.Clear:
					Clear();
					return;
				case HintType.Move:
					SetText("HINT_MOVE_TEXT");
					// The localized template gets parameters[1] and parameters[2] as {0} and {1};
					// a Move hint without both throws.
					_hintText.text = string.Format(_hintText.text, parameters[1], parameters[2]);
					break;
				case HintType.DealCard:
					SetText("HINT_DEAL_TEXT");
					break;
				case HintType.UnrestrictedDeal:
					SetText("HINT_FILL_PILES_TEXT");
					break;
				case HintType.TapToContinue:
					SetText("HINT_TAP_TO_CONTINUE_TEXT");
					break;
				default:
					SetText("HINT_NO_MOVES_TEXT");
					break;
			}

			// Any flash already running stops before deciding whether to start a new one.
			StopAllCoroutines();
			_isFlashAnim = hintType == HintType.TapToContinue;
			if (_isFlashAnim)
			{
				StartCoroutine(FlashRoutine());
			}

			FadeIn();
		}

		private void SetText(string term)
		{
			// Uses the Localize component when one is assigned; otherwise the translation is read
			// directly and set once.
			if (_localize != null)
			{
				_localize.SetTerm(term);
			}
			else
			{
				_hintText.text = LocalizationManager.GetTranslation(term);
			}
		}

		private void Clear()
		{
			_isFlashAnim = false;
			StopAllCoroutines();
			FadeOut();
		}

		private void FadeIn()
		{
			StopFade();
			_fadeTweener = _hintText.DOFade(1, Constants.Animations.HintFadeDuration);
		}
        
		private void FadeOut()
		{
			StopFade();
			_fadeTweener = _hintText.DOFade(0, Constants.Animations.HintFadeDuration).OnComplete(FadeComplete);
		}

		private void StopFade()
		{
			if (_fadeTweener != null && _fadeTweener.IsPlaying())
			{
				_fadeTweener.Kill();
			}
		}
		
		private void FadeComplete()
		{
			if (!_isFlashAnim)
			{
				_hintText.text = string.Empty;
			}
		}

		/// <summary>
		/// Keeps the text up for the show duration, fades out, waits the hide duration, fades in,
		/// and repeats until stopped.
		/// </summary>
		private System.Collections.IEnumerator FlashRoutine()
		{
			var isShow = true;
			while (true)
			{
				if (isShow)
				{
					yield return new WaitForSeconds(Constants.Animations.HintFlashShowTextDuration);
				}
				else
				{
					yield return new WaitForSeconds(Constants.Animations.HintFlashHideTextDuration);
				}

				if (isShow)
				{
					FadeOut();
				}
				else
				{
					FadeIn();
				}
				
				isShow = !isShow;
			}
		}
	}
}
