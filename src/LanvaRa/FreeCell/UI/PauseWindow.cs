/*
 * Pauses the game while shown, hides the banner ad and shows a native ad in its place, and evens
 * out the button text sizes. Open hides the two background images and the ad panel by zeroing
 * their alpha, then subscribes HandleWindowOpened to the UI manager's OnWindowOpened. When that
 * event fires, the ad view is shown with those backgrounds. Close undoes each step: it removes the
 * subscription, lifts the pause, restores the banner and hides the native ad. Orientation changes
 * switch between two separate layout roots and tell the ad view which one is active.
 */
using LanvaRa.Common;
using LanvaRa.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace LanvaRa.FreeCell.UI
{
    /// <summary>
    /// Represents an in-game pause window.
    /// </summary>
    internal class PauseWindow : UIWindow
    {
        /// <summary>
        /// Button labels of the landscape layout; SetEqualTextSize gives them all one shared
        /// maximum font size.
        /// </summary>
        [SerializeField]
        private List<TextMeshProUGUI> _landscapeButtonsTexts = null;
        [SerializeField]
        private List<TextMeshProUGUI> _portraitButtonsTexts = null;

        [SerializeField]
        private GameObject _portraitWindow = null;
        [SerializeField]
        private GameObject _landscapeWindow = null;

        [SerializeField]
        private Image _backgroundLeft = null;
        [SerializeField]
        private Image _backgroundTop = null;

        [SerializeField]
        private UINativeAdView _nativeAdView = null;

        /// <summary>
        /// Describes the anim opening of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the openings animation is complete. </param>
        public override void Open(Action done)
        {
            if (_isOpened) return;
            // Only alpha is reset and RGB is kept, so each Open starts with both backgrounds
            // invisible before they are handed to the native ad view.
            _backgroundTop.color = new Color(_backgroundTop.color.r, _backgroundTop.color.g, _backgroundTop.color.b, 0f);
            _backgroundLeft.color = new Color(_backgroundLeft.color.r, _backgroundLeft.color.g, _backgroundLeft.color.b, 0f);
            ServiceManager.Communicator.Pause(true);
            base.Open(done);
            _nativeAdView.SetScreenRectTransform(transform as RectTransform);
            // The ad panel stays invisible until HandleWindowOpened calls Show.
            _nativeAdView.Panel.alpha = 0f;
            // Added on every Open and removed in Close, so the two must stay paired; the early
            // return above keeps a second Open from adding a second handler.
            _uiManager.OnWindowOpened += HandleWindowOpened;
            SetEqualTextSize();

            ServiceManager.BannerAdsController.BannerVisible = false;
        }

        /// <summary>
        /// Describes the anim closing of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the closing animation is complete. </param>
        public override void Close(Action done)
        {
            // Unsubscribing first means a window opened while this one closes no longer triggers
            // the native ad.
            _uiManager.OnWindowOpened -= HandleWindowOpened;
            ServiceManager.Communicator.Pause(false);
            base.Close(done);

            ServiceManager.BannerAdsController.BannerVisible = true;
            _nativeAdView.Hide();
        }

        /// <summary>
        /// Handles the orientation changed.
        /// </summary>
        /// <param name="orientation"> The orientation. </param>
        /// <param name="screenSize"> The screen size. </param>
        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);

            // Exactly one layout root is active at a time; any orientation other than Landscape
            // uses the portrait layout.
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

            // The ad view gets the landscape flag and the x component of the UI manager's scaled
            // DzOffsetMinScaled.
            _nativeAdView.ChangeOrientation(orientation == Orientation.Landscape, _uiManager.DzOffsetMinScaled.x);
        }

        /// <summary>
        /// Handles the deal button click.
        /// </summary>
        /// <param name="dealType"> Type of the deal. </param>
        [EnumAction(typeof(DealType))]
        public void OnDealButtonClicked(int dealType)
        {
            // Unused assets are unloaded and a blocking full collection is run before Play starts
            // the new deal of the chosen DealType.
            Resources.UnloadUnusedAssets();
            GC.Collect();
            ServiceManager.Communicator.Play((DealType)dealType);
            // When this window is the active one, closing it runs Close, which lifts the pause set
            // in Open.
            _uiManager.CloseActiveWindow();
        }

        /// <summary>
        /// Handles the resume button click.
        /// </summary>
        public void OnResumeButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        /// <summary>
        /// Handles the localize call.
        /// </summary>
        protected override void OnLocalizeCall()
        {
            SetEqualTextSize();
        }
        
        /// <summary>
        /// Preloads the native ad.
        /// </summary>
        public void PreloadNativeAd()
        {
            _nativeAdView.Preload();
        }

        private void HandleWindowOpened(UIWindow window)
        {
            _nativeAdView.Show(_backgroundTop, _backgroundLeft);
        }

        /// <summary>
        /// Each list is handled in three passes. First its maximum size is reset to 60 and the mesh
        /// is rebuilt so auto-sizing computes a fresh fontSize. Next the smallest result is found.
        /// Last that smallest size becomes every label's maximum. For example, sizes of 52, 44 and
        /// 60 leave all labels capped at 44. A null list is skipped, and an empty list changes
        /// nothing because no loop runs.
        /// </summary>
        private void SetEqualTextSize()
        {
            if (_portraitButtonsTexts != null)
            {
                for(int i = 0; i < _portraitButtonsTexts.Count; i++)
                {
                    _portraitButtonsTexts[i].fontSizeMax = 60f;
                    _portraitButtonsTexts[i].ForceMeshUpdate();
                }
                // 10000 is only a starting value larger than any real size; the first label always
                // replaces it.
                float currentMinSize = 10000f;
                for (int i = 0; i < _portraitButtonsTexts.Count; i++)
                {
                    if(_portraitButtonsTexts[i].fontSize < currentMinSize)
                    {
                        currentMinSize = _portraitButtonsTexts[i].fontSize;
                    }
                }
                for (int i = 0; i < _portraitButtonsTexts.Count; i++)
                {
                    _portraitButtonsTexts[i].fontSizeMax = currentMinSize;
                    _portraitButtonsTexts[i].ForceMeshUpdate();
                }
            }

            if (_landscapeButtonsTexts != null)
            {
                for (int i = 0; i < _landscapeButtonsTexts.Count; i++)
                {
                    _landscapeButtonsTexts[i].fontSizeMax = 60f;
                    _landscapeButtonsTexts[i].ForceMeshUpdate();
                }
                float currentMinSize = 10000f;
                for (int i = 0; i < _landscapeButtonsTexts.Count; i++)
                {
                    if (_landscapeButtonsTexts[i].fontSize < currentMinSize)
                    {
                        currentMinSize = _landscapeButtonsTexts[i].fontSize;
                    }
                }
                for (int i = 0; i < _landscapeButtonsTexts.Count; i++)
                {
                    _landscapeButtonsTexts[i].fontSizeMax = currentMinSize;
                    _landscapeButtonsTexts[i].ForceMeshUpdate();
                }
            }
        }
    }
}
