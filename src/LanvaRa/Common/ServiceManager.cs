/*
 * Works as a prefab-backed singleton that finds the app's services. Init builds or starts each
 * subsystem from the serialized ProjectProfile and stores one factory per service type in a
 * private dictionary. Each static service property resolves its type from that dictionary on first
 * read and caches the result in an instance field. Init must run before any of those properties is
 * read, or Resolve finds no key and throws. The profile properties read the profile directly, and
 * OnDestroy saves statistics through the cached communicator.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;

namespace LanvaRa.Common
{
    [Prefab("ServiceManager")]
    public class ServiceManager : SingletonMonoBehaviour<ServiceManager>
    {

        #region Design-time fields

        /// <summary>
        /// Shown read-only in the inspector. It is passed to the ads controller and to OneSignal
        /// during Init.
        /// </summary>
        [SerializeField]
        [ShowOnly]
        private bool _debugMode = false;

        [SerializeField]
        private ProjectProfile _profile;

        [SerializeField]
        [ShowOnly]
        private AndroidPlatform _androidPlatform;

        [SerializeField]
        private StatisticsManager _statisticsManager;

        [SerializeField]
        private CrossPromo.PromoController _promoController;

        /// <summary>
        /// Written to Application.targetFrameRate at the start of Init.
        /// </summary>
        [SerializeField]
        private int _targetFPS = 30;

        /// <summary>
        /// Created in Init rather than serialized, and exposed through the RateController property.
        /// </summary>
        private RateController _uniRateController;

        [SerializeField]
        private AdsController _adsController;

        [SerializeField]
        private AnalyticsManager _analyticsManager;

        [SerializeField]
        private SocialManager _socialManager;

        [SerializeField]
        private Browser _browser;

        [SerializeField]
        private OneSignalController _oneSignalController;

        #endregion Design-time fields

        #region Initialization

        /// <summary>
        /// Makes Init run once. Later calls return at once, even if an earlier call threw partway
        /// through.
        /// </summary>
        private bool _isInit = false;

        public void Init()
        {
            if (_isInit)
            {
                return;
            }
            _isInit = true;

            Application.targetFrameRate = _targetFPS;

            DOTween.Init();
            // Sets DOTween's starting pool sizes to 200 tweeners and 125 sequences.
            DOTween.SetTweensCapacity(200, 125);

            Communicator communicator = new Communicator();
            // Here T is inferred from the lambda as Communicator, so it is registered under the
            // concrete type. Each lambda below returns a captured local, so every Resolve of a
            // type gives back the same instance.
            Register(() => { return communicator; });

            _analyticsManager.Init(_profile);
            Register<IAnalyticsManager>(() => _analyticsManager);

            // The serialized object is cloned, and the clone is what gets registered. Its Start
            // then calls Load on the clone.
            StatisticsManager statisticsManager = Instantiate(_statisticsManager);
            Register<StatisticsManager>(() => statisticsManager);

            AchievementsManager achievementsManager = CreateAchievementsManager();
            Register<IAchievementsManager>(() => achievementsManager);

            LeaderboardsManager leaderboardsManager = new LeaderboardsManager();
            Register<ILeaderboardsManager>(() => leaderboardsManager);

            Register<ISocialManager>(() => _socialManager);

            // The social manager receives the concrete managers so it can fill them after a
            // successful sign-in. This is why both managers must be created first.
            _socialManager.Init(_profile.Achievements, _profile.Leaderboards, achievementsManager, leaderboardsManager);

            _browser.Init(_profile);
            Register<IBrowser>(() => _browser);

            // The clone is parented under this object's transform.
            CrossPromo.PromoController promoController = Instantiate(_promoController, transform);
            Register<CrossPromo.PromoController>(() => promoController);

            // The ads controller gets the same promo clone that is registered above.
            _adsController.Init(_profile, promoController, _debugMode);

            // These four lambdas read _adsController's properties each time they are resolved. The
            // static getters, however, keep the first non-null value they get.
            Register<IBannerAdsController>(() => _adsController.IBannerAdsController);
            Register<IInterstitialAdsController>(() => _adsController.IInterstitialAdsController);
            Register<INativeAdsController>(() => _adsController.INativeAdsController);
            Register<IRewardedAdsController>(() => _adsController.IRewardedAdsController);

            Register<IOneSignalController>(() => _oneSignalController);
            _oneSignalController.InitOneSignal(_profile, _debugMode);

            _uniRateController = new RateController();
            Register<IRateController>(() => _uniRateController);
        }

        public void AppstoreClosed()
        {
            // Goes through the CrossPromoController property, so it resolves and caches the promo
            // controller if that has not happened yet. Before Init this throws.
            CrossPromoController.AppstoreClosed();
        }
        #endregion Initialization

        #region Deinitializaition

        protected override void OnDestroy()
        {
            // This field is only set once the Communicator property has been read. If nothing read
            // it, nothing is saved here.
            if (_communicator != null)
            {
                _communicator.TrySaveStatistics();
            }
            base.OnDestroy();
        }

        #endregion Deinitializaition

        #region Private methods

        /// <summary>
        /// Maps a requested type to its factory. Registering the same type again replaces the
        /// earlier factory.
        /// </summary>
        private readonly Dictionary<Type, Func<object>> _services = new Dictionary<Type, Func<object>>();

        private void Register<T>(Func<T> resolver)
        {
            // Wrapping the call turns Func<T> into Func<object>, so value types get boxed.
            _services[typeof(T)] = () => resolver();
        }

        private T Resolve<T>()
        {
            // A type that was never registered makes the dictionary indexer throw
            // KeyNotFoundException.
            return (T)_services[typeof(T)]();
        }

        #endregion Private methods

        #region Properties

        public bool IsInited
        {
            get
            {
                // Becomes true at the start of the first Init call, before any service is
                // registered.
                return _isInit;
            }
        }

        #endregion Properties

        #region CrossPromoController

        private CrossPromo.PromoController _crossPromoController;

        public static CrossPromo.PromoController CrossPromoController
        {
            get
            {
                // This field holds a Unity object, so Unity's null check applies: a destroyed
                // controller reads as null and is resolved again.
                if (Instance._crossPromoController == null)
                {
                    Instance._crossPromoController = Instance.Resolve<CrossPromo.PromoController>();
                }
                return Instance._crossPromoController;
            }
        }

        #endregion CrossPromoController

        #region VersionProfile

        public static string ProfileVersion
        {
            get
            {
                return Instance._profile.Version;
            }
        }

        public static int ProfileBuild
        {
            get
            {
                return Instance._profile.Build;
            }
        }

        public static Monetization ProfileMonetization
        {
            get
            {
                return Instance._profile.Monetization;
            }
        }

        public static string ProfileFbPageLink
        {
            get
            {
                return Instance._profile.FbPageLink;
            }
        }

        public static string ProfileTwitterLink
        {
            get
            {
                return Instance._profile.TwitterLink;
            }
        }

        public static string ProfilePrivacyPolicyLink
        {
            get
            {
                return Instance._profile.PrivacyPolicyLink;
            }
        }

        public static string ProfileLocalizedAppName
        {
            get
            {
                // The translation is looked up on every read, using the profile's
                // LocalizedNameKey.
                return I2.Loc.LocalizationManager.GetTranslation(Instance._profile.LocalizedNameKey, true, 0, true, false, null, null);
            }
        }

        public static string ProfileShareLink
        {
            get
            {
                return Instance._profile.ShareLink;
            }
        }

        public static string ProfileRemoveAdsUrl
        {
            get
            {
                return Instance._profile.RemoveAdsLink;
            }
        }

        public static string ProfilePublisherPageUrl
        {
            get
            {
                // Unlike the other links, this one is read through the profile entry's Value.
                return Instance._profile.PublisherPageLink.Value;
            }
        }

        public static string ProfileBundleId
        {
            get
            {
                return Instance._profile.BundleId;
            }
        }

        #endregion VersionProfile

        #region Communicator

        /// <summary>
        /// Filled lazily by the Communicator property and read again in OnDestroy.
        /// </summary>
        private Communicator _communicator;

        public static Communicator Communicator
        {
            get
            {
                if (Instance._communicator == null)
                {
                    // Returns the Communicator instance created inside Init.
                    Instance._communicator = Instance.Resolve<Communicator>();
                }
                return Instance._communicator;
            }
        }

        #endregion Communicator

        #region StatisticsManager

        private StatisticsManager _currStatisticsManager;

        public static StatisticsManager StatisticsManager
        {
            get
            {
                if (Instance._currStatisticsManager == null)
                {
                    // Returns the clone made in Init, not the serialized original.
                    Instance._currStatisticsManager = Instance.Resolve<StatisticsManager>();
                }
                return Instance._currStatisticsManager;
            }
        }

        #endregion StatisticsManager

        #region AchievementsManager

        /// <summary>
        /// This and the other interface-typed cache fields below are compared to null as plain
        /// references.
        /// </summary>
        private IAchievementsManager _iAchievementsManager;

        public static IAchievementsManager AchievementsManager
        {
            get
            {
                if (Instance._iAchievementsManager == null)
                {
                    Instance._iAchievementsManager = Instance.Resolve<IAchievementsManager>();
                }
                return Instance._iAchievementsManager;
            }
        }

        private AchievementsManager CreateAchievementsManager()
        {
            // A new instance each time. Init calls this once and registers the result.
            return new AchievementsManager();
        }

        #endregion AchievementsManager

        #region LeaderboardsManager

        private ILeaderboardsManager _iLeaderboardsManager;

        public static ILeaderboardsManager LeaderboardsManager
        {
            get
            {
                if (Instance._iLeaderboardsManager == null)
                {
                    // Returns the same LeaderboardsManager that Init handed to the social manager,
                    // so scores sent through it go to that manager's leaderboards.
                    Instance._iLeaderboardsManager = Instance.Resolve<ILeaderboardsManager>();
                }
                return Instance._iLeaderboardsManager;
            }
        }

        #endregion LeaderboardsManager

        #region SocialManager

        private ISocialManager _iSocialManager;

        public static ISocialManager SocialManager
        {
            get
            {
                if (Instance._iSocialManager == null)
                {
                    // Resolves to the serialized SocialManager component, which Init started
                    // before registering.
                    Instance._iSocialManager = Instance.Resolve<ISocialManager>();
                }
                return Instance._iSocialManager;
            }
        }

        #endregion SocialManager

        #region Browser

        private IBrowser _iBrowser;

        public static IBrowser Browser
        {
            get
            {
                if (Instance._iBrowser == null)
                {
                    // Resolves to the serialized browser component, which Init set up with the
                    // profile.
                    Instance._iBrowser = Instance.Resolve<IBrowser>();
                }
                return Instance._iBrowser;
            }
        }

        #endregion Browser

        #region OneSignal

        private IOneSignalController _iOneSignalController;

        public static IOneSignalController OneSignalController
        {
            get
            {
                if (Instance._iOneSignalController == null)
                {
                    // Resolves to the serialized OneSignal component. It was registered before
                    // InitOneSignal ran, but it can only be read once Init has returned.
                    Instance._iOneSignalController = Instance.Resolve<IOneSignalController>();
                }
                return Instance._iOneSignalController;
            }
        }

        #endregion OneSignal

        #region AnalyticsManager

        private IAnalyticsManager _iAnalyticsManager;

        public static IAnalyticsManager AnalyticsManager
        {
            get
            {
                if (Instance._iAnalyticsManager == null)
                {
                    Instance._iAnalyticsManager = Instance.Resolve<IAnalyticsManager>();
                }
                return Instance._iAnalyticsManager;
            }
        }

        #endregion AnalyticsManager

        #region AdsController

        private IBannerAdsController _bannerAdsController;

        public static IBannerAdsController BannerAdsController
        {
            get
            {
                if (Instance._bannerAdsController == null)
                {
                    // The first non-null banner controller from the ads controller stays cached;
                    // later changes on _adsController are not seen here.
                    Instance._bannerAdsController = Instance.Resolve<IBannerAdsController>();
                }
                return Instance._bannerAdsController;
            }
        }

        private IInterstitialAdsController _interstitialAdsController;

        public static IInterstitialAdsController InterstitialAdsController
        {
            get
            {
                if (Instance._interstitialAdsController == null)
                {
                    // Cached the same way as the banner controller.
                    Instance._interstitialAdsController = Instance.Resolve<IInterstitialAdsController>();
                }
                return Instance._interstitialAdsController;
            }
        }

        private INativeAdsController _nativeAdsController;

        public static INativeAdsController NativeAdsController
        {
            get
            {
                if (Instance._nativeAdsController == null)
                {
                    // Cached the same way as the banner controller.
                    Instance._nativeAdsController = Instance.Resolve<INativeAdsController>();
                }
                return Instance._nativeAdsController;
            }
        }

        private IRewardedAdsController _rewardedAdsController;

        public static IRewardedAdsController RewardedAdsController
        {
            get
            {
                if (Instance._rewardedAdsController == null)
                {
                    // Cached the same way as the banner controller.
                    Instance._rewardedAdsController = Instance.Resolve<IRewardedAdsController>();
                }
                return Instance._rewardedAdsController;
            }
        }

        #endregion AdsController

        #region UniRateController

        private IRateController _iRateController;

        public static IRateController RateController
        {
            get
            {
                if (Instance._iRateController == null)
                {
                    // Resolves to the RateController created near the end of Init.
                    Instance._iRateController = Instance.Resolve<IRateController>();
                }

                return Instance._iRateController;
            }
        }
        #endregion UniRateController
    }
}
