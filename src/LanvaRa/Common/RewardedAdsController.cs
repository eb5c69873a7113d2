/*
 * Keeps the callbacks for one rewarded-ad showing, runs the one that matches the outcome, then
 * shows the banner again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace LanvaRa.Common
{
	public class RewardedAdsController : MonoBehaviour, IRewardedAdsController
	{
		private string _rewardedId = string.Empty;

		private bool _isRewardedLoaded;
		
		private bool _useTestDevices;
		
		private List<string> _testDevicesIds;

		private IBannerAdsController _bannerAdsController;
		
		private Action _onRewardedFailed;
		private Action _onRewardedSuccess;
		private Action _onRewardedCancel;

		private Orientation _currentOrientation = Orientation.Unknown;
		
		public Orientation CurrentOrientation { get; set; }
		
		public void InitRewarded(ProjectProfile profile, bool useTestDevices, List<string> testDevicesIds, IBannerAdsController bannerAdsController, bool debugMode)
		{
		}

		public void PreloadRewardAd()
		{
			StartCoroutine(PreloadRewardAdRoutine());
		}
		
		/// <summary>
		/// Stores the callbacks without invoking them; a later call replaces any that are still
		/// pending.
		/// </summary>
		public void ShowRewardedAd(Action onFailed, Action onSuccess, Action onCancel)
		{
			_onRewardedFailed = onFailed;
			_onRewardedSuccess = onSuccess;
			_onRewardedCancel = onCancel;
		}

		private IEnumerator PreloadRewardAdRoutine()
		{
			yield return null;
		}

		/// <summary>
		/// A callback runs only while it is still stored, and running it clears the stored
		/// callbacks listed here, so a result reported twice does not repeat it. The banner is set
		/// visible whether or not a callback ran.
		/// </summary>
		private void HandleFailed()
		{
			if (_onRewardedFailed != null)
			{
				_onRewardedFailed();
				_onRewardedFailed = null;
				_onRewardedSuccess = null;
				_onRewardedCancel = null;
			}

			_bannerAdsController.BannerVisible = true;
		}

		private void HandleSuccess()
		{
			if (_onRewardedSuccess != null)
			{
				_onRewardedSuccess();
				_onRewardedFailed = null;
				_onRewardedSuccess = null;
			}

			_bannerAdsController.BannerVisible = true;
		}

		private void HandleCancel()
		{
			if (_onRewardedCancel != null)
			{
				_onRewardedCancel();
				_onRewardedFailed = null;
				_onRewardedCancel = null;
			}

			_bannerAdsController.BannerVisible = true;
		}
	}
}
