/*
 * Signs in to Google Play Games through Unity's Social API and reports achievement progress and
 * leaderboard scores to it. Init stores the profile lists and the two managers, then starts a
 * sign-in with no follow-up action. A successful sign-in loads both managers and runs any pending
 * action. The show methods sign in first. Loading achievements waits a set delay, asks the
 * platform, and tries once more if the first request threw. Reported percentages are turned into
 * counts on the shared Achievement objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

namespace LanvaRa.Common
{
    public class SocialManager : MonoBehaviour, ISocialManager
    {

        #region ISocialManager implementation

        /// <summary>
        /// Stored by LoadAchievementsFromSocial and called from OnLoadedAchievements with the
        /// updated list.
        /// </summary>
        Action<List<Achievement>> OnLoadAchievements;

        public bool HasAuthentificatedAtSocial
        {
            get
            {
                return Social.localUser.authenticated;
            }
        }
        #endregion ISocialManager implementation

        #region Constructor

        List<Achievement> _achievements;
        List<Leaderboard> _leaderboards;

        public void Init(List<Achievement> achievements
            , List<Leaderboard> leaderboards
            , AchievementsManager achievementsManager
            , LeaderboardsManager leaderboardsManager)
        {
            _achievements = achievements;
            _leaderboards = leaderboards;
            _achievementsManager = achievementsManager;
            _leaderboardsManager = leaderboardsManager;

            // Passing null means no follow-up action. A successful sign-in still loads both
            // managers.
            AuthentificateAtSocial(null);
        }

        #endregion Constructor

        #region Social interface

        public void ShowLeaderboards()
        {
            // If a sign-in is already pending, this request and its UI action are dropped.
            AuthentificateAtSocial(ShowLeaderboardsUI);
        }

        public void ShowAchievements()
        {
            AuthentificateAtSocial(ShowAchievementsUI);
        }

        /// <summary>
        /// Number of seconds waited before the first load attempt and again before the retry.
        /// </summary>
        [SerializeField]
        float _waitBetweenAuthentificationAndLoadAchievements = 10.0f;

        public void LoadAchievementsFromSocial(Action<List<Achievement>> onLoadAchievements)
        {
            // While signed out, the callback is not stored and no load starts.
            if (HasAuthentificatedAtSocial)
            {
                OnLoadAchievements = onLoadAchievements;
                StartCoroutine(LoadAchievementsFromSocialRoutine());
            }
        }

        public void UpdateAchievementAtSocial(string id, float progress)
        {
            if (HasAuthentificatedAtSocial)
            {
                // The result of the report is ignored, and nothing is retried.
                Social.ReportProgress(id, progress, delegate (bool success) { });
            }
        }

        public void UpdateLeaderboardAtSocial(string id, int score)
        {
            if (HasAuthentificatedAtSocial)
            {
                // Social.ReportScore takes the score first and the board id second.
                // LeaderboardsManager passes the board's GsId as the id.
                Social.ReportScore(score, id, delegate (bool success) { });
            }
        }

        #endregion Social interface

        #region Private methods

        /// <summary>
        /// True while an Authenticate call is pending. Calls made in that time return without
        /// signing in and without running their action.
        /// </summary>
        bool _waitAuthentification = false;

        AchievementsManager _achievementsManager;
        LeaderboardsManager _leaderboardsManager;
        bool _achievementsLoaded = false;
        bool _achievementsFailed = false;

        /// <summary>
        /// Both flags are reset before each attempt, then the loop polls once per frame until one
        /// of them is set. _achievementsFailed is only set when Social.LoadAchievements throws
        /// right away, because the callback always marks the load done. With the default delay, a
        /// failed first try means about 20 s pass before the second result.
        /// </summary>
        IEnumerator LoadAchievementsFromSocialRoutine()
        {
            yield return new WaitForSeconds(_waitBetweenAuthentificationAndLoadAchievements);

            _achievementsLoaded = false;
            _achievementsFailed = false;
            TryLoadAchievements();
            while (_achievementsLoaded == false && _achievementsFailed == false)
            {
                yield return null;
            }

            if (_achievementsFailed == true)
            {
                yield return new WaitForSeconds(_waitBetweenAuthentificationAndLoadAchievements);
                _achievementsLoaded = false;
                _achievementsFailed = false;
                TryLoadAchievements();
                while (_achievementsLoaded == false && _achievementsFailed == false)
                {
                    yield return null;
                }

                if (_achievementsFailed == true)
                {
                    Debug.Log("Second time Social.LoadAchievements failed");
                }
                else
                {
                    Debug.Log("Second time Social.LoadAchievements success");
                }
            }
            else
            {
                Debug.Log("Social.LoadAchievements success");
            }
        }

        void TryLoadAchievements()
        {
            try
            {
                Debug.Log("Social TryLoadAchievements");
                Social.LoadAchievements(OnLoadedAchievements);
            }
            catch (Exception ex)
            {
                Debug.Log("Social.LoadAchievements failed");
                Debug.Log(ex.Message);
                _achievementsFailed = true;
            }
        }

        void AuthentificateAtSocial(Action onSuccess)
        {
            if (HasAuthentificatedAtSocial)
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
                return;
            }
            if (_waitAuthentification)
            {
                return;
            }
            _waitAuthentification = true;

            // Activate makes Play Games the active Social platform before Authenticate is called.
            GooglePlayGames.PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(delegate (bool success)
            {
                // IsAuthentificationDone clears the pending flag. On failure it leaves the
                // managers unloaded and drops onSuccess.
                IsAuthentificationDone(success, onSuccess);
            });
        }

        void OnLoadedAchievements(IAchievement[] achievements)
        {
            _achievementsLoaded = true;
            for (int i = 0; i < _achievements.Count; i++)
            {
                Achievement achievement = _achievements[i];

                for (int j = 0; j < achievements.Length; j++)
                {
                    if (achievements[j].id == achievement.GsId)
                    {
                        // percentCompleted is turned into a count and truncated. For example, 50%
                        // of a RequiredCount of 8 gives 4, and 33.3% of 10 gives 3.33, which
                        // becomes 3. Achievements with no matching GsId keep their current count,
                        // and break stops at the first match.
                        achievement.CurrentCount = (int)(achievements[j].percentCompleted / 100 * achievement.RequiredCount);
                        break;
                    }
                }
            }

            OnLoadAchievements(_achievements);
        }

        void IsAuthentificationDone(bool isSuccess, Action onSuccess)
        {
            _waitAuthentification = false;
            if (isSuccess == true)
            {
                // Runs after every successful sign-in, so each one reloads both managers from the
                // profile lists.
                _achievementsManager.LoadAchievements(_achievements);
                _leaderboardsManager.LoadLeaderbords(_leaderboards);

                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
        }

        void ShowLeaderboardsUI()
        {
            Social.ShowLeaderboardUI();
        }

        void ShowAchievementsUI()
        {
            Social.ShowAchievementsUI();
        }

        #endregion Private methods
    }
}
