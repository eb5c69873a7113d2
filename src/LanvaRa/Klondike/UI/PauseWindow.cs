/*
 * Pause menu: it pauses the game while open and resumes it on close, and offers new deals, the
 * daily deal and resume. While it is open the banner ad is hidden, and the native ad view is shown
 * each time the UI manager reports a window opening; the two background images start fully
 * transparent. Portrait and landscape each have their own set of objects, which are swapped on
 * orientation change, and the button texts in each set share one common font size.
 */
#pragma warning disable 612

using LanvaRa.Common;
using LanvaRa.UI;
using UnityEngine;

namespace LanvaRa.Klondike.UI
{
	public class PauseWindow : UIWindow 
	{
        [SerializeField]
        private System.Collections.Generic.List<TMPro.TextMeshProUGUI> _landscapeButtonsTexts;
        [SerializeField]
        private System.Collections.Generic.List<TMPro.TextMeshProUGUI> _portraitButtonsTexts;

		[SerializeField]
		private GameObject _portraitWindow;
		[SerializeField]
		private GameObject _portraitButtons;
		[SerializeField]
		private GameObject _landscapeWindow;
		[SerializeField]
		private GameObject _landscapeButtons;

		[SerializeField]
		private GameObject _btnWinningDealLandscape;
		[SerializeField]
		private GameObject _btnWinningDealPortrait;

		[SerializeField]
		private UnityEngine.UI.VerticalLayoutGroup _verticalLayoutForButtonsInPortrait;
        [SerializeField]
        private int _layoutOffsetForAmazonPortrait = 40;

        [SerializeField]
        private UnityEngine.UI.Image _backgroundLeft;
        [SerializeField]
        private UnityEngine.UI.Image _backgroundTop;
        [SerializeField]
        private UINativeAdView _nativeAdView;

        /// <summary>
        /// Overrides Awake with an empty body, so the base class's Awake setup does not run for
        /// this window.
        /// </summary>
        protected override void Awake()
        {
        }

        public override void Open(System.Action done)
        {
            // A second Open returns here, so the game is not paused twice and HandleWindowOpened
            // is not subscribed twice.
            if (_isOpened)
                return;

            // Only the alpha is zeroed; the images are later passed to the native ad view in
            // HandleWindowOpened.
            _backgroundTop.color = new Color(_backgroundTop.color.r, _backgroundTop.color.g, _backgroundTop.color.b, 0);
            _backgroundLeft.color = new Color(_backgroundLeft.color.r, _backgroundLeft.color.g, _backgroundLeft.color.b, 0);
            ServiceManager.Communicator.Pause(true);

            base.Open(done);

            _nativeAdView.SetScreenRectTransform((RectTransform)transform);
            _nativeAdView.Panel.alpha = 0;

            // Removed again in Close, so the native ad reacts only to windows opened while the
            // pause menu is open.
            _uiManager.OnWindowOpened += HandleWindowOpened;

            SetEqualTextSize();

            ServiceManager.BannerAdsController.BannerVisible = false;
        }

        public override void Close(System.Action done)
        {
            // Unsubscribes first, then undoes what Open set up: the game is unpaused, the banner
            // is shown again and the native ad is hidden.
            _uiManager.OnWindowOpened -= HandleWindowOpened;

            ServiceManager.Communicator.Pause(false);
            base.Close(done);

            ServiceManager.BannerAdsController.BannerVisible = true;
            _nativeAdView.Hide();
        }

        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);

            if (orientation == Orientation.Landscape)
            {
                _portraitWindow.SetActive(false);
                _portraitButtons.SetActive(false);
                _landscapeWindow.SetActive(true);
                _landscapeButtons.SetActive(true);
            }
            else
            {
                _portraitWindow.SetActive(true);
                _portraitButtons.SetActive(true);
                _landscapeWindow.SetActive(false);
                _landscapeButtons.SetActive(false);
            }

            // The ad layout is told which orientation is active and also gets the x of the scaled
            // minimum offset.
            _nativeAdView.ChangeOrientation(orientation == Orientation.Landscape, _uiManager.DzOffsetMinScaled.x);
        }

        public void PreloadNativeAd()
        {
            _nativeAdView.Preload();
        }

        /// <summary>
        /// Lets the inspector choose a DealType for each button; the handler receives that value as
        /// an int.
        /// </summary>
        [UnityEngine.UI.Extensions.EnumAction(typeof(DealType))]
        public void OnDealButtonClicked(int dealType)
        {
            // Unloads unused assets and forces a garbage collection before a new deal loads.
            Resources.UnloadUnusedAssets(); 
            System.GC.Collect();

            // An online deal opens the loading window and leaves the pause menu open. Any other
            // deal starts at once and the pause menu closes, which unpauses the game.
            if (dealType == (int)DealType.Online)
            {
                _uiManager.OpenWindow(_uiManager.GetWindow<WinningDealLoaingWindow>(), false);
            }
            else
            {
                ServiceManager.Communicator.Play((DealType)dealType);
                _uiManager.CloseActiveWindow();
            }
        }

		public void OnDailyDealButtonClicked()
		{
			_uiManager.OpenWindow(_uiManager.GetWindow<DailyDealWindow>(), false);
		}

		public void OnResumeButtonClicked()
        {
            _uiManager.CloseActiveWindow();
		}

        /// <summary>
        /// Localization can change text lengths, so the font sizes are equalized again.
        /// </summary>
        protected override void OnLocalizeCall()
        {
            SetEqualTextSize();
        }

        private void HandleWindowOpened(UIWindow window)
        {
            _nativeAdView.Show(_backgroundTop, _backgroundLeft);
        }

        /// <summary>
        /// Gives every button text in one layout the same font size. Each maximum is reset to 60
        /// and the mesh is rebuilt, so each text reports the size it now renders at. The smallest
        /// of those sizes becomes the new maximum for all of them. Example: sizes of 48, 55 and 60
        /// leave all three capped at 48.
        /// </summary>
        private void SetEqualTextSize()
        {
            if (_portraitButtonsTexts != null)
            {
                for (int i = 0; i < _portraitButtonsTexts.Count; i++)
                {
                    _portraitButtonsTexts[i].fontSizeMax = 60;
                    _portraitButtonsTexts[i].ForceMeshUpdate();
                }
                // Starts above any real size so the first text sets the minimum; an empty list
                // changes nothing.
                float fontsize1 = 10000;
#pragma warning disable
                for (int i = 0; i < _portraitButtonsTexts.Count; i++)
                {
                    if (_portraitButtonsTexts[i].fontSize < fontsize1)
                        fontsize1 = _portraitButtonsTexts[i].fontSize;
                }

                for (int i = 0; i < _portraitButtonsTexts.Count; i++)
                {
                    _portraitButtonsTexts[i].fontSizeMax = fontsize1;
                    _portraitButtonsTexts[i].ForceMeshUpdate();
                }
#pragma warning restore
            }

            // The landscape texts go through the same three passes.
            if (_landscapeButtonsTexts != null)
            {
                for (int i = 0; i < _landscapeButtonsTexts.Count; i++)
                {
                    _landscapeButtonsTexts[i].fontSizeMax = 60;
                    _landscapeButtonsTexts[i].ForceMeshUpdate();
                }
                float fontsize2 = 10000;
#pragma warning disable
                for (int i = 0; i < _landscapeButtonsTexts.Count; i++)
                {
                    if (_landscapeButtonsTexts[i].fontSize < fontsize2)
                        fontsize2 = _landscapeButtonsTexts[i].fontSize;
                }

                for (int i = 0; i < _landscapeButtonsTexts.Count; i++)
                {
                    _landscapeButtonsTexts[i].fontSizeMax = fontsize2;
                    _landscapeButtonsTexts[i].ForceMeshUpdate();
                }
#pragma warning restore
            }
        }
    }
}
