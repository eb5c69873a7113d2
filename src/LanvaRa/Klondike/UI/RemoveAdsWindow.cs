/*
 * Window offering ad removal. Buy opens the remove-ads page from ServiceManager, logs a Remove_Ads
 * analytics event and closes the window; the close button only closes it.
 */
using LanvaRa.Common;
using LanvaRa.UI;
using System;
using TMPro;
using UnityEngine;

namespace LanvaRa.Klondike.UI
{
    public class RemoveAdsWindow : UIWindow
    {
        [SerializeField]
        private TextMeshProUGUI _buyLabel;

        public override void Open(Action done)
        {
            base.Open(done);
        }

        public void OnBuyButtonClicked()
        {
            Application.OpenURL(ServiceManager.ProfileRemoveAdsUrl);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent() { Category = "Info", Name = "Remove_Ads" });
            _uiManager.CloseActiveWindow();
        }

        public void OnCloseButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }
    }
}
