/*
 * Runs the splash screen. It shows the saved card back, counts the session, starts the cross-promo
 * setup, and loads the game scene in the background. The scene is held back from activating until
 * the splash delay has passed and loading reaches 0.9. After cross-promo setup finishes, the
 * banner is shown only when no cross promo is ready, and a fetch is started.
 */
using LanvaRa.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using LanvaRa.Pyramid;

namespace LanvaRa.UI {
	
	public class SplashScreenWindow : UIWindow {

		[SerializeField]
		float _splashScreenDelay;
		bool _canActivateScene = false;
		[SerializeField]
		Image[] _backImages;
		[SerializeField]
		List<Sprite> _cardBackSprites;
		bool _promoFinishedInit = false;

		protected override void Awake()
		{
			base.Awake();
            // The CardBack setting is used directly as an index into the sprite list, and the
            // chosen sprite is applied to every back image.
            var backSprite = _cardBackSprites[(int)PyramidGameSettings.CardBack];

			if (_backImages != null && _backImages.Length > 0) {
				for (int i = 0; i < _backImages.Length; i++) {
					_backImages[i].sprite = backSprite;
				}
			}
		}

		public override void Open(System.Action done)
		{
			base.Open(done);
            GameSettings.SessionCount++;
            Debug.Log("GameSettings.SessionCount " + GameSettings.SessionCount);

            // Cross promo is suppressed on the first load of a new version.
            ServiceManager.CrossPromoController.NotShowCrossPromo = PyramidGameSettings.IsNewVersionFirstLoad;
            // The handler is subscribed before Init, so the completion event can reach it.
            ServiceManager.CrossPromoController.OnInitCompleted += HandlePromoControllerInitCompleted;
            ServiceManager.CrossPromoController.Init();

            StartCoroutine(AsyncSceneLoading());
        }

        IEnumerator AsyncSceneLoading() {

            var loading = SceneManager.LoadSceneAsync((int)Scenes.Game);
            // With activation disabled, Unity stops the load's progress at 0.9 until this flag is
            // set back to true.
            loading.allowSceneActivation = false;

            yield return new WaitForSeconds(_splashScreenDelay);
            // After the configured delay, the communicator is asked to stop the splash animation.
            // The scene is activated as soon as loading reaches 0.9, without waiting for that stop
            // to complete.
            ServiceManager.Communicator.StopSplashAnim(HandleSplashAnimStopped);

            while (loading.progress < 0.9f) {
                yield return null;
            }

            loading.allowSceneActivation = true;
        }

		void HandleSplashAnimStopped() {
			_canActivateScene = true;
		}

		void HandlePromoControllerInitCompleted() {
			_promoFinishedInit = true;

			// The banner stays hidden while a cross promo is ready to show.
			ServiceManager.BannerAdsController.BannerVisible = !ServiceManager.CrossPromoController.ReadyToShow;
            ServiceManager.CrossPromoController.Fetch(1.5f);
		}
	}
}
