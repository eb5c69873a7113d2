/*
 * Interstitial ad contract with an orientation property plus preload and show calls.
 */
namespace LanvaRa.Common
{
    public interface IInterstitialAdsController
    {
        Orientation CurrentOrientation { get; set; }

        void PreloadInterstitialAd();

        void ShowInterstitialAd();
    }
}
