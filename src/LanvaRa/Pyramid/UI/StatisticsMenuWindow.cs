/*
 * Menu that pauses the game while open, enables the achievements and leaderboards buttons only
 * when the player is authenticated with the social service, and opens a per-mode StatisticsWindow.
 * Orientation sets the layout group's spacing and anchorMax. Button texts and icon scale are set a
 * frame later on open, rotation and relocalization, and only while the object is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace LanvaRa.Pyramid.UI
{
	using Common;
	using LanvaRa.UI;

	internal class StatisticsMenuWindow : UIWindow
	{
		[SerializeField] Button _achievementsButton;
		[SerializeField] Button _leaderboardsButton;
		[SerializeField] UIMinTextSize _buttonsTexts;
		[SerializeField] VerticalLayoutGroup _layoutGroup;
		[SerializeField] Image[] _icons;
		[SerializeField] RectTransform _layoutElementRectTransform;


		/// <summary>
		/// Spacing and anchorMax values applied to the layout group on each orientation change.
		/// </summary>
		[SerializeField] int _portraitSpacing = 32;
		[SerializeField] int _landscapeSpacing = 5;
		[SerializeField] Vector2 _portraitAnchorMax = new Vector2(0.5f, 0.95f);
		[SerializeField] Vector2 _landscapeAnchorMax = new Vector2(0.5f, 1.0f);

		public override void Open(System.Action done)
		{
			// Repeated opens return early so the pause is not requested twice.
			if (_isOpened)
				return;

			ServiceManager.Communicator.Pause(true);
			base.Open(done);
			if (ServiceManager.SocialManager.HasAuthentificatedAtSocial)
			{
				_achievementsButton.interactable = true;
				_leaderboardsButton.interactable = true;
			}
			else
			{
				_achievementsButton.interactable = false;
				_leaderboardsButton.interactable = false;
			}
			SetTextsAndIcons();
		}

		public override void Close(System.Action done)
		{
			ServiceManager.Communicator.Pause(false);
			base.Close(done);
		}

		/// <summary>
		/// The button's int argument is cast to PyramidMode; Prepare runs before OpenWindow so the
		/// statistics window opens on that mode.
		/// </summary>
		[EnumAction(typeof(PyramidMode))]
		public void OnPyramidModeButtonClicked(int pyramidMode)
		{
			StatisticsWindow statistics = _uiManager.GetWindow<StatisticsWindow>();
			statistics.Prepare((PyramidMode)pyramidMode);
			_uiManager.OpenWindow(_uiManager.GetWindow<StatisticsWindow>(), true);
		}

		public void OnAchievementsButtonClicked()
		{
			ServiceManager.SocialManager.ShowAchievements();
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Achievements",
			});
		}

		public void OnLeaderboardsButtonClicked()
		{
			ServiceManager.SocialManager.ShowLeaderboards();
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Info",
				Name = "Leaderboards",
			});
		}

		public void OnCloseButtonClicked()
		{
			_uiManager.CloseActiveWindow();
		}


		protected override void OnLocalizeCall()
		{
			SetTextsAndIcons();
		}

		protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
		{
			base.HandleOrientationChanged(orientation, screenSize);
			_layoutGroup.spacing = orientation == Orientation.Portrait ? _portraitSpacing : _landscapeSpacing;
			((RectTransform)_layoutGroup.transform).anchorMax = orientation == Orientation.Portrait ? _portraitAnchorMax : _landscapeAnchorMax;
			SetTextsAndIcons();
		}

		void SetTextsAndIcons()
		{
			// When inactive nothing is started; the next open or orientation change sets things
			// up.
			if (gameObject.activeInHierarchy && gameObject.activeSelf)
				StartCoroutine(SetTextsAndIconsRoutine());

		}

		System.Collections.IEnumerator SetTextsAndIconsRoutine()
		{
			yield return null;
			_buttonsTexts.SetUp();
			// Icon scale is proportional to the layout element's height: a height of 107 gives 107
			// / 214 = 0.5 on x and y.
			float scale = _layoutElementRectTransform.rect.height / 214f;
			for (int i = 0; i < _icons.Length; i++)
			{
				_icons[i].rectTransform.localScale = new Vector3(scale, scale, 1);
			}
		}
	}
}
