/*
 * On Awake, shows the more-games button, hides the no-ads button, then removes this component,
 * leaving the GameObject in place.
 */
using UnityEngine;
using UnityEngine.UI;
using LanvaRa.Common;

namespace LanvaRa.UI
{
    public class UIMoreGamesOrNoAds : MonoBehaviour
    {
        [SerializeField] private GameObject _moreGamesButton;
        [SerializeField] private GameObject _noAdsButton;

        private void Awake()
        {
            _moreGamesButton.SetActive(true);
            _noAdsButton.SetActive(false);

            Destroy(this);
        }
    }
}
