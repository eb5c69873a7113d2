/*
 * On Start, shows or hides this object by the profile's monetization: a showIfMonetizationFree
 * object stays on only under Free, a hideIfMonetizationFree one only otherwise.
 */
using UnityEngine;
using LanvaRa.Common;

namespace LanvaRa.UI
{
    public class UIMonetizationActive : MonoBehaviour
    {
        private enum ShowIf
        {
            showIfMonetizationFree,
            hideIfMonetizationFree
        }
        [SerializeField] private ShowIf _showIf;
        private void Start()
        {
            bool active = (_showIf == ShowIf.showIfMonetizationFree) ==
                (ServiceManager.ProfileMonetization == Monetization.Free);
            gameObject.SetActive(active);
        }
    }
}
