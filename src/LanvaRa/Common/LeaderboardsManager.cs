/*
 * Keeps the game's leaderboards keyed by Id. A score update for a known Id is forwarded to the
 * social manager under that entry's GsId. UpdateLeaderboard does nothing until LoadLeaderbords has
 * run at least once.
 */
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

namespace LanvaRa.Common
{
    public class LeaderboardsManager : ILeaderboardsManager
    {
        protected Dictionary<string, Leaderboard> _categorizedLeaderboards;

        #region Public methods

        public LeaderboardsManager()
        {
        }

        #endregion Public methods

        #region ILeaderboardsManager implementation

        public void LoadLeaderbords(List<Leaderboard> leaderboards)
        {
            // Each load replaces the whole map, so entries from an earlier load are dropped. A
            // repeated Id inside one list makes Dictionary.Add throw.
            _categorizedLeaderboards = new Dictionary<string, Leaderboard>();

            for (int i = 0, count = leaderboards.Count; i < count; ++i)
            {
                Leaderboard leaderboard = leaderboards[i];
                _categorizedLeaderboards.Add(leaderboard.Id, leaderboard);
            }
        }

        #endregion ILeaderboardsManager implementation

        #region ILeaderboardsManager implementation

        public void UpdateLeaderboard(string id, int score)
        {
            // Before any load the map is null and the update is skipped silently. An unknown Id
            // only writes a log line.
            if (_categorizedLeaderboards != null)
            {
                Leaderboard leaderboard;
                if (_categorizedLeaderboards.TryGetValue(id, out leaderboard))
                {
                    ServiceManager.SocialManager.UpdateLeaderboardAtSocial(leaderboard.GsId, score);
                }
                else
                {
                    UnityEngine.Debug.Log("Leaderboard with id: " + id + " not exist!!!");
                }
            }
        }

        #endregion Public methods
    }
}
