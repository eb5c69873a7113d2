/*
 * Works out banner dimensions for portrait and landscape from the screen size, the device density
 * and inspector-set height tiers. It also derives the scaled banner height and the fraction of the
 * screen the banner covers.
 */
using System;
using System.Collections.Generic;
using LanvaRa.CrossPromo;
using UnityEngine;

namespace LanvaRa.Common
{
	public class BannerAdsController : MonoBehaviour, IBannerAdsController
	{
		[SerializeField] 
		private float _screenHeightSmall;
		
		[SerializeField] 
		private float _screenHeightMedium;
		
		[SerializeField] 
		private float _bannerHeightSmall;
		
		[SerializeField] 
		private float _bannerHeightMedium;
		
		[SerializeField] 
		private float _bannerHeightBig;
		
		private string _bannerLandscapeId = string.Empty;
		private string _bannerPortraitId = string.Empty;
		
		private Vector2 _portraitBannerSize;
		private Vector2 _landscapeBannerSize;
		
		private bool _bannerVisible;
		
		private bool _isAmazonAdBannerCreated;
		
		private bool _isAplovinAdHighZoneBannerCreated;
		private bool _isAplovinAdFillZoneBannerCreated;

		private int _bannerId;
		
		private bool _useTestDevices;
		
		private List<string> _testDevicesIds;
		
		private PromoController _crossPromoController;

		public Orientation CurrentOrientation { get; set; }
		
		public float ScaleFactor { get; set; }

		public Vector2 ScreenSize { get; set; }

		public Vector2 DzSize { get; set; }

		/// <summary>
		/// Computed on first read per orientation and cached while non-zero, so ScreenSize and
		/// DzSize must be set before that first read; later changes to them do not refresh the
		/// cached size.
		/// </summary>
		public Vector2 BannerSize
		{
			get
			{
				if (CurrentOrientation == Orientation.Portrait)
				{
					if (_portraitBannerSize == Vector2.zero)
					{
						_portraitBannerSize = new Vector2(ScreenSize.x, CalculateBannerHeight(false));
					}

					return _portraitBannerSize;
				}

				if (_landscapeBannerSize == Vector2.zero)
				{
					_landscapeBannerSize = new Vector2(ScreenSize.x, CalculateBannerHeight(true));
				}

				return _landscapeBannerSize;
			}
		}

		public float BannerHeightScalled => BannerSize.y  / ScaleFactor;

		public float BannerHeightScaledWithSeparator => BannerHeightScalled;

		/// <summary>
		/// ScaleFactor cancels out, leaving banner pixels over screen height as a fraction, not a
		/// percentage: 150 px on a 1920 px screen gives about 0.078.
		/// </summary>
		public float BannerOffsetPercentage => BannerHeightScaledWithSeparator * ScaleFactor / Screen.height;

		private string BannerId => CurrentOrientation == Orientation.Landscape ? _bannerLandscapeId : _bannerPortraitId;

		public bool BannerVisible
		{
			get => _bannerVisible;
			set
			{
			}
		}
		
		public void InitBanner(ProjectProfile profile, PromoController crossPromoController, bool useTestDevices, List<string> testDevicesIds)
		{
		}

		public void CreateBanner()
		{
		}

		private float CalculateBannerHeight(bool isLandscape)
		{
			var density = DeviceDisplay.Density;
			var screenSize = Screen.height - DzSize.y;

			// When the requested orientation differs from the screen's current one, the screen
			// width minus DzSize.x stands in for the height that orientation would have.
			if ((isLandscape && (Screen.height > Screen.width)) || (!isLandscape && (Screen.width > Screen.height)))
			{
				screenSize = Screen.width - DzSize.x;
			}

			// Converts pixels to dp, picks the small, medium or big banner height by tier, then
			// scales back by NativeDensity. With 1920 px, a density of 3 and tiers of 400 and 720
			// dp, 640 dp selects the medium height. An iPhone X in portrait also gets medium
			// unless the small tier already applies.
			var dpHeight = screenSize / density;

			float adsHeight;
			if (dpHeight < _screenHeightSmall)
			{
				adsHeight = _bannerHeightSmall;
			}
			else if (dpHeight <= _screenHeightMedium || (DeviceInfo.IsIphoneX() && !isLandscape)) 
			{
				adsHeight = _bannerHeightMedium;
			}
			else
			{
				adsHeight = _bannerHeightBig;
			}

			return adsHeight * DeviceDisplay.NativeDensity;
		}

		private void DestroyBanner()
		{
		}

		private void OnBannerAdLoaded(object sender, EventArgs args)
		{
		}
		
		private void OnBannerAdClicked(object sender, EventArgs args)
		{
		}

		/// <summary>
		/// Truncates to whole dp, e.g. 1080 px at a density of 2.625 gives 411.
		/// </summary>
		private int CalculateScreenWidthInDp()
		{
			var density = DeviceDisplay.Density;
			return (int)(Screen.width / density);
		}
	}
}
