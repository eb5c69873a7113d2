/*
 * Rewarded ad contract with an orientation property and a preload call; ShowRewardedAd takes
 * separate failure, success and cancel callbacks.
 */
using System;

namespace LanvaRa.Common
{
    public interface IRewardedAdsController
    {
        Orientation CurrentOrientation { get; set; }

        void PreloadRewardAd();
        void ShowRewardedAd(Action onFailed, Action onSuccess, Action onCancel);
    }
}
