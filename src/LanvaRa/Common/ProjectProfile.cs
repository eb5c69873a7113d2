/*
 * Holds one build variant's identity and service settings as a Unity ScriptableObject asset, made
 * through the "Project Profile/Empty" menu and filled in the Inspector: bundle id, version and
 * build number, monetization mode, ad unit ids per device and orientation, game service entries,
 * analytics and push keys, and store and social links. Many fields are arranged into EasyEditor
 * groups, and the ad-related ones carry a Visibility attribute keyed on _monetization being
 * Monetization.Free. That attribute is editor metadata only: every getter returns its field
 * whatever the mode, so gating ad use on Monetization is left to the caller.
 */
using System.Collections.Generic;
using EasyEditor;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Common
{
    [CreateAssetMenu(menuName = "Project Profile/Empty")]
    public class ProjectProfile : ScriptableObject
    {
        /// <summary>
        /// These initializers only hold until Unity loads the asset; after that each field has
        /// whatever value was serialized into it.
        /// </summary>
        [SerializeField] private string   _bundleId       = null;
        [SerializeField] private string   _version        = null;
        /// <summary>
        /// The build number is an int kept apart from the _version string; nothing in this class
        /// keeps the two in step.
        /// </summary>
        [SerializeField] private int      _build          = default;
        /// <summary>
        /// Starts at the enum's zero value; the Visibility attributes below all compare against
        /// this field, so changing it in the Inspector shows or hides the Free-only fields.
        /// </summary>
        [SerializeField] private Monetization _monetization   = default;
        [SerializeField] private string   _localizedNameKey = null;
        //Banners
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Banners", rendererType = "InlineClassRenderer")]                  [SerializeField] private PlatformDependentData _phonePortraitBanner    = null;
        /// <summary>
        /// With the phone-portrait field above, the four banner ids cover each phone or tablet and
        /// portrait or landscape pair, each a PlatformDependentData drawn inline in the Banners
        /// group.
        /// </summary>
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Banners", rendererType = "InlineClassRenderer")]                  [SerializeField] private PlatformDependentData _phoneLandscapeBanner   = null;
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Banners", rendererType = "InlineClassRenderer")]                  [SerializeField] private PlatformDependentData _tabletPortraitBanner   = null;
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Banners", rendererType = "InlineClassRenderer")]                  [SerializeField] private PlatformDependentData _tabletLandscapeBanner  = null;
        //Interstitials
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Interstitials", rendererType = "InlineClassRenderer")]             [SerializeField] private PlatformDependentData _phonePortraitInterstitial    = null;
        /// <summary>
        /// The interstitial ids follow the same four-way phone/tablet, portrait/landscape split as
        /// the banners, each drawn inline in the Interstitials group.
        /// </summary>
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Interstitials", rendererType = "InlineClassRenderer")]             [SerializeField] private PlatformDependentData _phoneLandscapeInterstitial   = null;
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Interstitials", rendererType = "InlineClassRenderer")]             [SerializeField] private PlatformDependentData _tabletPortraitInterstitial   = null;
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Interstitials", rendererType = "InlineClassRenderer")]             [SerializeField] private PlatformDependentData _tabletLandscapeInterstitial  = null;
        //Rewarded
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Rewarded", rendererType = "InlineClassRenderer")]                  [SerializeField] private PlatformDependentData _rewarded = null;

        /// <summary>
        /// The AdMob app and native ad ids sit in the Game Services group yet, unlike the
        /// achievements below, are still Free-only.
        /// </summary>
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Game Services", rendererType = "InlineClassRenderer")]             [SerializeField] private PlatformDependentData _admobAppId           = null;
        [Visibility(nameof(_monetization), Monetization.Free)] [Inspector(group = "Game Services", rendererType = "InlineClassRenderer")]             [SerializeField] private PlatformDependentData _admobNativeAdId      = null;

        /// <summary>
        /// Achievements and leaderboards carry no monetization gate, so free and paid profiles both
        /// keep them.
        /// </summary>
        [Inspector(group = "Game Services")]                                                                                                        [SerializeField] private List<Achievement>    _achievements          = null;
        [SerializeField] private List<Leaderboard>    _leaderboards          = null;
        /// <summary>
        /// Unity's Header attribute draws its label above this field only; unlike _admobNativeAdId,
        /// this native ad id has no Free-only gate.
        /// </summary>
        [Header("Native Ads Ids:")]                                                                                                                 [SerializeField] private PlatformDependentData _nativeAdsId          = null;

        [SerializeField] private string               _fbPermissions         = null;
        
        /// <summary>
        /// The AppsFlyer developer key and OneSignal app id are plain strings used the same way in
        /// every monetization mode.
        /// </summary>
        [Inspector(group = "Apps Flyer")]                                                                                                           [SerializeField] private string               _afDevKey              = null;
                                                                                                                                        
        [Inspector(group = "One Signal")]                                                                                                           [SerializeField] private string               _osAppId               = null;
        
        /// <summary>
        /// Links group: share, publisher, privacy and social links apply to all modes, while the
        /// two remove-ads links below are Free-only.
        /// </summary>
        [Inspector(group = "Links")]                                                                                                                [SerializeField] private string               _shareLink             = null;
        [SerializeField] private string               _amazonShareLink       = null;
        /// <summary>
        /// The publisher page link is PlatformDependentData, while the other links here are single
        /// strings.
        /// </summary>
        [SerializeField] private PlatformDependentData _publisherPageLink    = null;
        [Visibility(nameof(_monetization), Monetization.Free)]                                                                                      [SerializeField] private string               _removeAdsLink         = null;
        [Visibility(nameof(_monetization), Monetization.Free)]                                                                                      [SerializeField] private string               _amazonRemoveAdsLink   = null;
        [SerializeField] private string               _privacyPolicyLink     = null;
        [SerializeField] private string               _twitterLink           = null;
        [SerializeField] private string               _fbPageLink            = null;
        
        [SerializeField] private string               _supportEmail          = null;
        
        [SerializeField] private string               _itunesRateLink        = null;
        [SerializeField] private string               _videoTutorialLink     = null;

        /// <summary>
        /// This group attribute sits on its own line but attaches to _appleId; _googleProjectNumber
        /// follows with no attribute of its own.
        /// </summary>
        [Inspector(group = "Platform Specific")]
        [SerializeField] private string               _appleId               = null;
        [SerializeField] private string               _googleProjectNumber    = null;
        
        /// <summary>
        /// Both attributes here attach to _amazonAdsApiKey, the last Free-only field.
        /// </summary>
        [Visibility(nameof(_monetization), Monetization.Free)]
        [SerializeField] private string               _amazonAdsApiKey       = null;

        /// <summary>
        /// Every getter below returns its field directly, applying no defaults, validation or
        /// monetization check, so an unset field comes through exactly as stored.
        /// </summary>
        public string BundleId                          => _bundleId;

        public string Version                           => _version;

        public int Build                                => _build;

        /// <summary>
        /// The property shares its name with the enum type; C# still resolves Monetization.Free in
        /// the attributes above to the enum member.
        /// </summary>
        public Monetization Monetization                => _monetization;

        public string LocalizedNameKey                  => _localizedNameKey;

        public PlatformDependentData PhonePortraitBanner => _phonePortraitBanner;

        public PlatformDependentData PhoneLandscapeBanner => _phoneLandscapeBanner;

        public PlatformDependentData TabletPortraitBanner => _tabletPortraitBanner;

        public PlatformDependentData TabletLandscapeBanner => _tabletLandscapeBanner;

        public PlatformDependentData PhonePortraitInterstitial => _phonePortraitInterstitial;

        public PlatformDependentData PhoneLandscapeInterstitial => _phoneLandscapeInterstitial;

        public PlatformDependentData TabletPortraitInterstitial => _tabletPortraitInterstitial;

        public PlatformDependentData TabletLandscapeInterstitial => _tabletLandscapeInterstitial;

        public PlatformDependentData Rewarded           => _rewarded;

        public PlatformDependentData AdmobAppId         => _admobAppId;

        public PlatformDependentData AdmobNativeAdId    => _admobNativeAdId;

        /// <summary>
        /// The list getters hand out the serialized List instances themselves, so edits by a caller
        /// change the loaded asset's data in memory.
        /// </summary>
        public List<Achievement> Achievements           => _achievements;

        public List<Leaderboard> Leaderboards           => _leaderboards;

        public PlatformDependentData NativeAdsId        => _nativeAdsId;

        public string FbPermissions                     => _fbPermissions;

        public string AfDevKey                          => _afDevKey;

        public string OsAppId                           => _osAppId;

        public string ShareLink                         => _shareLink;
        
        public PlatformDependentData PublisherPageLink  => _publisherPageLink;

        public string RemoveAdsLink                     => _removeAdsLink;

        public string PrivacyPolicyLink                 => _privacyPolicyLink;

        public string TwitterLink                       => _twitterLink;

        public string FbPageLink                        => _fbPageLink;

        public string SupportEmail                      => _supportEmail;

        public string ItunesRateLink                    => _itunesRateLink;

        public string VideoTutorialLink                 => _videoTutorialLink;

        public string AppleId                           => _appleId;

        public string GoogleProjectNumber               => _googleProjectNumber;

        public string AmazonAdsApiKey                   => _amazonAdsApiKey;
    }
}
