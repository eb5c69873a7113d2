/*
 * Lays out and fades in a native ad panel. Its child elements are exposed to the native ads
 * controller through read-only properties. Preload asks the controller to load an ad into the
 * panel. The load callback, or Show with a valid ad, starts a coroutine that sizes the layout,
 * keeps the panel transparent and waits for _canShow, then fades the panel and two backgrounds in
 * and hands this view to the controller. Hide makes the panel transparent and requests the next
 * ad. The layout fits a 16:9 media area into the parent rect with _offsets margins, and shrinks
 * the width when the stacked height would overflow.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using LanvaRa.Common;
using AudienceNetwork;

namespace LanvaRa.UI
{
    public class UINativeAdView : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Media width divided by height, so height = width / 1.777…. For example, a width of 320
        /// gives a height of 180.
        /// </summary>
        private const float _mediaRatio = 16f / 9f;

        #endregion

        #region Inspector Fields

        [Header("Panel:")]
        [SerializeField]
        private CanvasGroup _panelCanvasGroup;
        [SerializeField]
        private RectTransform _panelRectTransform;

        [Header("Text:")]
        [SerializeField]
        private TextMeshProUGUI _advertiserName;
        [SerializeField]
        private TextMeshProUGUI _socialContext;
        [SerializeField]
        private TextMeshProUGUI _body;
        [SerializeField]
        private TextMeshProUGUI _sponsored;

        [Header("Images:")]
        [SerializeField]
        private GameObject _mediaView;
        [SerializeField]
        private GameObject _iconImage;

        [Header("Buttons:")]
        [SerializeField]
        private Button _callToActionButton;
        [SerializeField]
        private TextMeshProUGUI _callToActionLabel;

        [Header("Ad Choices:")]
        [SerializeField]
        private AdChoices _adChoices;

        [Header("Parent Objects:")]
        [SerializeField]
        private Transform _landscapeParentObject;
        [SerializeField]
        private Transform _portraitParentObject;

        
        [SerializeField]
        private float _advertiserNameOffset = 16f;
        [SerializeField]
        private float _showTime = 0.3f;

        /// <summary>
        /// x is the horizontal margin taken off the width, and y is the vertical space that the
        /// panel's height must leave free.
        /// </summary>
        [SerializeField]
        private Vector2 _offsets = new Vector2(20, 60);

        #endregion

        #region Fields

        private RectTransform _screenRectTransform;

        /// <summary>
        /// The show coroutine polls this gate every frame. Show sets it and Hide clears it.
        /// </summary>
        private bool _canShow;

        private Image _backgroundLeft;
        private Image _backgroundTop;

        /// <summary>
        /// Horizontal inset subtracted from the width; half of it shifts the panel sideways.
        /// </summary>
        private float _dzOffsetX;

        private bool _isShowed = false;

        private Coroutine _waitAndShowCoroutine;

        #endregion

        #region Properties

        public CanvasGroup Panel
        {
            get
            {
                return _panelCanvasGroup;
            }
        }

        public TextMeshProUGUI AdvertiserName
        {
            get
            {
                return _advertiserName;
            }
        }

        public TextMeshProUGUI SocialContext
        {
            get
            {
                return _socialContext;
            }
        }

        public TextMeshProUGUI Body
        {
            get
            {
                return _body;
            }
        }

        public TextMeshProUGUI Sponsored
        {
            get
            {
                return _sponsored;
            }
        }

        public GameObject MediaView
        {
            get
            {
                return _mediaView;
            }
        }

        public GameObject IconImage
        {
            get
            {
                return _iconImage;
            }
        }

        public Button CallToActionButton
        {
            get
            {
                return _callToActionButton;
            }
        }

        public TextMeshProUGUI CallToActionLabel
        {
            get
            {
                return _callToActionLabel;
            }
        }

        public AdChoices AdChoices
        {
            get
            {
                return _adChoices;
            }
        }
        #endregion

        #region Methods

        #region Public Methods

        public void Preload()
        {
            ServiceManager.NativeAdsController.PreloadNativeAd(_panelCanvasGroup.gameObject, HangleAdLoaded);
        }

        public void SetScreenRectTransform(RectTransform screenRectTransform)
        {
            _screenRectTransform = screenRectTransform;
        }

        /// <summary>
        /// The backgrounds are stored for the fade in NativeAdLoaded. Without a valid ad the panel
        /// stays transparent and no coroutine is started here.
        /// </summary>
        public void Show(Image backgroundTop, Image backgroundLeft)
        {
            _isShowed = false;
            _canShow = true;

            _backgroundTop = backgroundTop;
            _backgroundLeft = backgroundLeft;

            if (!ServiceManager.NativeAdsController.IsValid)
            {
                _panelCanvasGroup.alpha = 0;
            }
            else
            {
                // Stopping coroutines first keeps only one show coroutine running if Show and the
                // load callback both trigger it.
                StopAllCoroutines();
                StartCoroutine(WaitAndShowNativeAd());
            }
        }

        public void Hide()
        {
            _canShow = false;
            _panelCanvasGroup.alpha = 0;

            // Requests the next ad straight after hiding, with the same load callback.
            ServiceManager.NativeAdsController.PreloadNativeAd(_panelCanvasGroup.gameObject, HangleAdLoaded, true);
        }

        public void ChangeOrientation(bool isLandscape, float dzOffsetX)
        {
        }

        #endregion

        #region Private Methods

        #region Unity methods

        private void HangleAdLoaded()
        {
            // Starts only when the view is active and a screen rect has been set; StartCoroutine
            // cannot run on an inactive object.
            if(gameObject.activeInHierarchy && _screenRectTransform != null)
            {
                StopAllCoroutines();
                StartCoroutine(WaitAndShowNativeAd());
            }
        }

        #endregion

        private IEnumerator WaitAndSetUpNativeAd()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            SetUpLayout();
        }

        private IEnumerator WaitAndShowNativeAd()
        {
            SetUpLayout();

            _panelCanvasGroup.alpha = 0;
            // The do-while waits at least one frame even when _canShow is already true.
            do
            {
                yield return null;
            }
            while (!_canShow);

            NativeAdLoaded();

            _waitAndShowCoroutine = null;
        }

        private void NativeAdLoaded()
        {
            _isShowed = true;

            // SetUpdate(true) runs the fades on unscaled time, so they finish even while
            // Time.timeScale is 0.
            _panelCanvasGroup.DOFade(1, _showTime).SetUpdate(true);
            _backgroundTop.DOFade(1, _showTime).SetUpdate(true);
            _backgroundLeft.DOFade(1, _showTime).SetUpdate(true);

            // Tell the NativeAdsController to show the native ad
            ServiceManager.NativeAdsController.ShowNativeAd(this);
        }

        private void SetUpLayout()
        {
            float parentWidth = (transform.parent as RectTransform).rect.width;
            float parentHeight = (transform.parent as RectTransform).rect.height;

            float width = parentWidth;
            width -= _offsets.x + _dzOffsetX;

            // The needed height stacks the icon, the media area at the current width, the social
            // context and the body.
            float necessaryHeight = _iconImage.transform.GetComponent<RectTransform>().rect.height
                + width / _mediaRatio + _socialContext.transform.GetComponent<RectTransform>().rect.height
                + _body.transform.GetComponent<RectTransform>().rect.height;

            // Example: a 400x400 parent with offsets (20, 60), no inset, icon 50, social 20 and
            // body 80. The width is 380, the media is 213.75 tall and the total is 363.75, which
            // exceeds 340. The media height that fits is 340-150 = 190, so the ratio is 213.75/190
            // = 1.125. The new width is 400/1.125 - 20 = 335.56, the media is 188.75 tall, and the
            // total is 338.75, which fits.
            if (necessaryHeight > parentHeight - _offsets.y)
            {
                float changeFame = necessaryHeight / (parentHeight - _offsets.y);
                float necessaryHeight2 = parentHeight - _offsets.y - _iconImage.transform.GetComponent<RectTransform>().rect.height
                    - _socialContext.transform.GetComponent<RectTransform>().rect.height
                    - _body.transform.GetComponent<RectTransform>().rect.height;
                changeFame = width / _mediaRatio / necessaryHeight2;
                width = parentWidth / changeFame;
                width -= _offsets.x + _dzOffsetX;

                necessaryHeight = _iconImage.transform.GetComponent<RectTransform>().rect.height
                + width / _mediaRatio + _socialContext.transform.GetComponent<RectTransform>().rect.height
                + _body.transform.GetComponent<RectTransform>().rect.height;
            }

            _mediaView.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, width / _mediaRatio);

            // The advertiser name gets the width left after the icon, the AdChoices control and a
            // spacing offset; its height is kept.
            _advertiserName.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width
                - _iconImage.transform.GetComponent<RectTransform>().rect.width
                - _adChoices.transform.GetComponent<RectTransform>().rect.width
                - _advertiserNameOffset, _advertiserName.transform.GetComponent<RectTransform>().sizeDelta.y);

            // Shifts the panel right by half the inset, and the size is set to the computed width
            // and stacked height.
            _panelRectTransform.anchoredPosition = new Vector2(_dzOffsetX / 2, 0);
            _panelRectTransform.sizeDelta = new Vector2(width, necessaryHeight);
        }

        #endregion

        #endregion
    }
}
