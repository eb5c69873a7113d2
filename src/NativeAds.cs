/*
 * Native ad component whose validity and reload checks report false. It disposes its ad when
 * destroyed and can clean ad text for a TextMeshPro font.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using LanvaRa.UI;

public class NativeAds : MonoBehaviour, INativeAdsController
{
	private string _nativeAdId;

	private bool _isLoading;
	private bool _isLoaded;
	
	private DateTime _loadingAdTime = DateTime.UtcNow;
	
	public bool IsValid => false;

	private void OnDestroy()
	{
		DisposeNativeAd();
	}

	public void InitNativeAds(string nativaAdId, bool useTestDevices, List<string> testDevicesIds, bool debugMode)
	{
	}
	
	public bool IsNeedReloadAd()
	{
		return false;
	}

	public void PreloadNativeAd(GameObject nativeAdViewObject, Action onNativeAdLoaded, bool forseLoading = false)
	{
	}
	
	public void ShowNativeAd(UINativeAdView nativeAdView)
	{
	}

	private void DisposeNativeAd()
	{
	}
	
	/// <summary>
	/// Replaces every character the font cannot draw with a space, so "Café" becomes "Caf " on a
	/// font without "é".
	/// </summary>
	private string ChangeUnsupportedFontCharactersWithSpaces(TextMeshProUGUI textMeshProUGUI, string text)
	{
		var font = textMeshProUGUI.font;

		font.HasCharacters(text, out List<char> missingCharacters);

		if (missingCharacters != null && missingCharacters.Count > 0)
		{
			for (int i = 0; i < missingCharacters.Count; i++)
			{
				text = text.Replace(missingCharacters[i], ' ');
			}
		}

		return text;
	}
}
