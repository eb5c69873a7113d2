using System;
using UnityEngine;
using LanvaRa.UI;

/// <summary>
/// Native ad slot as the UI sees it: load an ad into a view object, then show it once IsValid.
/// </summary>
public interface INativeAdsController
{
	bool IsValid { get; }

	void PreloadNativeAd(GameObject nativeAdViewObject, Action onNativeAdLoaded, bool forseLoading = false);

	void ShowNativeAd(UINativeAdView nativeAdView);
}
