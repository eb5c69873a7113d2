/*
 * On Start, passes the profile version and build number as the VERSION and BUILD parameters of
 * this object's localized text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using LanvaRa.Common;

namespace LanvaRa.UI
{
    [RequireComponent(typeof(LocalizationParamsManager))]
    public class UIVersionLabel : MonoBehaviour
    {
        private void Start()
        {
            LocalizationParamsManager localizaitonParameterManager = GetComponent<LocalizationParamsManager>();
            // The final argument is false here and true for BUILD, so the text is refreshed once,
            // after both are set.
            localizaitonParameterManager.SetParameterValue("VERSION", ServiceManager.ProfileVersion,
                false);
            localizaitonParameterManager.SetParameterValue("BUILD", ServiceManager.ProfileBuild.ToString(),
                true);
            
        }
    }
}
