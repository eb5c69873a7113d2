/*
 * Contract for a social service that shows leaderboards and achievements and hands loaded
 * achievements to a callback as a list. It pushes achievement progress as a float and leaderboard
 * scores as integers, and exposes an authentication flag.
 */
using System;
using System.Collections.Generic;

namespace LanvaRa.Common
{
    public interface ISocialManager
    {
        void ShowLeaderboards();

        void ShowAchievements();

        void LoadAchievementsFromSocial(Action<List<Achievement>> onLoadAchievements);

        void UpdateAchievementAtSocial(string id, float progress);

        void UpdateLeaderboardAtSocial(string id, int score);

        bool HasAuthentificatedAtSocial { get; }
    }
}
