/*
 * Unity ScriptableObject asset, made through the "Project Params/Empty" menu, that gathers
 * project-level settings entered in the Inspector and exposes each one through a read-only getter
 * with no defaults or checks.
 */
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;
using LanvaRa.CrossPromo;

namespace LanvaRa.Common
{
    [CreateAssetMenu(menuName = "Project Params/Empty")]
    public class ProjectParams : ScriptableObject
    {
        [SerializeField]
        private string _projectName;
        [SerializeField]
        private string _splashScenePath;
        [SerializeField]
        private string _scenePath;
        [SerializeField]
        private string _localizationName;
        /// <summary>
        /// Two profiles are held side by side; nothing here chooses between them, so callers pick
        /// FreeProfile or PaidProfile themselves.
        /// </summary>
        [SerializeField]
        private ProjectProfile _freeProfile;
        [SerializeField]
        private ProjectProfile _paidProfile;

        /// <summary>
        /// The getters below return these List instances themselves, so a caller adding or removing
        /// entries changes the loaded asset's data in memory.
        /// </summary>
        [SerializeField]
        private List<string> _iosIgnoreAssets;

        [SerializeField]
        private List<string> _androidIgnoreAssets;

        /// <summary>
        /// Object references set in the Inspector; an unassigned slot comes back as null through
        /// its getter.
        /// </summary>
        [SerializeField]
        private StatisticsManager _statisticsManager;

        [SerializeField]
        private PromoController _promoController;

        public string ProjectName => _projectName;

        public string SplashScenePath => _splashScenePath;

        public string ScenePath => _scenePath;

        public string LocalizationName => _localizationName;

        public ProjectProfile FreeProfile => _freeProfile;

        public ProjectProfile PaidProfile => _paidProfile;

        public List<string> IosIgnoreAssets => _iosIgnoreAssets;

        public List<string> AndroidIgnoreAssets => _androidIgnoreAssets;

        public StatisticsManager StatisticsManager => _statisticsManager;

        public PromoController PromoController => _promoController;
    }
}
