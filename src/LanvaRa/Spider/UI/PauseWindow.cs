/*
 * A pause menu that halts the game while it is open and offers new deals or a resume. Opening it
 * pauses through the communicator, hides the banner, sets the two backgrounds and the native ad
 * panel fully transparent, and subscribes to the UI manager's window-opened event, whose handler
 * shows the native ad; closing undoes these steps. The portrait and landscape layouts are separate
 * objects swapped when the orientation changes, and the button labels in each are sized to match
 * one another.
 */
using System;
using System.Collections.Generic;
using LanvaRa.Common;
using LanvaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace LanvaRa.Spider.UI
{
    public class PauseWindow : UIWindow
    {
        #region Fields

        /// <summary>
        /// Button labels of each layout; SetEqualTextSize gives every label in a list the smallest
        /// auto-size found among them.
        /// </summary>
        [SerializeField] 
        private List<TextMeshProUGUI> _landscapeButtonsTexts;
        
        [SerializeField] 
        private List<TextMeshProUGUI> _portraitButtonsTexts;
        
        [SerializeField]
        private GameObject _portraitWindow;
        
        [SerializeField]
        private GameObject _landscapeWindow;

        [SerializeField] 
        private UINativeAdView _nativeAdView;
        
        [SerializeField] 
        private UnityEngine.UI.Image _backgroundLeft;
        
        [SerializeField] 
        private UnityEngine.UI.Image _backgroundTop;

        #endregion

        #region Public methods

        public override void Open(Action done)
        {
            // A repeated open returns here, so the pause, the subscription and the banner change
            // are not applied twice.
            if (_isOpened)
            {
                return;
            }
            
            // Only alpha is zeroed and the colour kept; the two images are later handed to the
            // native ad view when it shows.
            _backgroundTop.color = 
                new Color(_backgroundTop.color.r, _backgroundTop.color.g, _backgroundTop.color.b, 0);
            _backgroundLeft.color = 
                new Color(_backgroundLeft.color.r, _backgroundLeft.color.g, _backgroundLeft.color.b, 0);
            
            // The pause is requested before the base open runs.
            ServiceManager.Communicator.Pause(true);
            base.Open(done);
            
            _nativeAdView.SetScreenRectTransform((RectTransform)transform);
            _nativeAdView.Panel.alpha = 0;
            // From now on, any window opened shows the native ad with the two backgrounds; Close
            // removes the handler.
            _uiManager.OnWindowOpened += HandleWindowOpened;
            SetEqualTextSize();
            ServiceManager.BannerAdsController.BannerVisible = false;
        }

        public override void Close(Action done)
        {
            // The handler is removed first, then the game unpauses, the window closes, the banner
            // returns and the ad hides.
            _uiManager.OnWindowOpened -= HandleWindowOpened;
            ServiceManager.Communicator.Pause(false);
            base.Close(done);
            ServiceManager.BannerAdsController.BannerVisible = true;
            _nativeAdView.Hide();
        }
        
        #endregion
        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);
            // Exactly one of the two layouts is active at a time; the native ad gets the
            // orientation and DzOffsetMinScaled.x.
            if (orientation == Orientation.Landscape)
            {
                _portraitWindow.SetActive(false);
                _landscapeWindow.SetActive(true);
            }
            else
            {
                _portraitWindow.SetActive(true);
                _landscapeWindow.SetActive(false);
            }

            _nativeAdView.ChangeOrientation(orientation == Orientation.Landscape,
                _uiManager.DzOffsetMinScaled.x);
        }
        
        [EnumAction(typeof(DealType))]
        public void OnDealButtonClicked(int dealType)
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
            ServiceManager.Communicator.Play((DealType)dealType);
            _uiManager.CloseActiveWindow();
        }
        
        public void OnResumeButtonClicked()
        {    
            _uiManager.CloseActiveWindow();
        }

        protected override void OnLocalizeCall()
        {
            // Localized text can change length, so the sizes are equalized again.
            SetEqualTextSize();
        }

        public void PreloadNativeAd()
        {
            _nativeAdView.Preload();
        }

        private void HandleWindowOpened(UIWindow window)
        {
            _nativeAdView.Show(_backgroundTop, _backgroundLeft);
        }

        /// <summary>
        /// For each list, every label is capped at 60 and re-meshed so auto-size finds its own fit,
        /// the smallest fontSize is found (starting from 10000), and all labels are capped at it:
        /// fits of 48, 52 and 60 give all three 48. A null or empty list is left unchanged.
        /// </summary>
        private void SetEqualTextSize()
        {
            if (_portraitButtonsTexts != null)
            {
                for (var i = 0; i < _portraitButtonsTexts.Count; i++)
                {
                    _portraitButtonsTexts[i].fontSizeMax = 60;
                    _portraitButtonsTexts[i].ForceMeshUpdate();
                }
                var minFontSize = 10000f;
                for (var i = 0; i < _portraitButtonsTexts.Count; i++)
                {
                    if (_portraitButtonsTexts[i].fontSize < minFontSize)
                    {
                        minFontSize = _portraitButtonsTexts[i].fontSize;
                    }
                }

                for (var i = 0; i < _portraitButtonsTexts.Count; i++)
                {
                    _portraitButtonsTexts[i].fontSizeMax = minFontSize;
                    _portraitButtonsTexts[i].ForceMeshUpdate();
                }
            }

            if (_landscapeButtonsTexts != null)
            {
                for (var i = 0; i < _landscapeButtonsTexts.Count; i++)
                {
                    _landscapeButtonsTexts[i].fontSizeMax = 60;
                    _landscapeButtonsTexts[i].ForceMeshUpdate();
                }
                var minFontSize = 10000f;
                for (var i = 0; i < _landscapeButtonsTexts.Count; i++)
                {
                    if (_landscapeButtonsTexts[i].fontSize < minFontSize)
                    {
                        minFontSize = _landscapeButtonsTexts[i].fontSize;
                    }
                }

                for (var i = 0; i < _landscapeButtonsTexts.Count; i++)
                {
                    _landscapeButtonsTexts[i].fontSizeMax = minFontSize;
                    _landscapeButtonsTexts[i].ForceMeshUpdate();
                }
            }
        }
    }
}
