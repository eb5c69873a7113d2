using LanvaRa.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Database;
using UnityEngine;

namespace LanvaRa.Klondike
{
    /// <summary>
    /// Singleton holder of the statistics that devices share under a game ID: it waits for the
    /// server's answers on the main thread and keeps this device's statistics and the game ID's
    /// record on the server in step.
    /// </summary>
    public class FirebaseStatisticsManager : SingletonMonoBehaviour<FirebaseStatisticsManager>
    {
        private const string StatisticsKey = "Statistics";

        /// <summary>
        /// Waits for a server request, then calls done, or faulted when the request failed; as on
        /// a device, the answer comes in a later frame at the soonest.
        /// </summary>
        public void Request(Task request, Action done, Action faulted)
        {
            StartCoroutine(RequestRoutine(request, done, faulted));
        }

        /// <summary>
        /// Puts this device's statistics on the server as a new game ID's record.
        /// </summary>
        public void Create(string gameId, Action done, Action faulted)
        {
            Upload(gameId, GetLocalStatistics(0), done, faulted);
        }

        /// <summary>
        /// Brings this device and the game ID's record in step. The snapshot of the last sync tells
        /// which side changed since: a side that alone changed is taken whole, changes on both are
        /// merged. With no snapshot (a device joining) both sides' games are added up.
        /// </summary>
        public void Synchronize(string gameId, Action done, Action faulted)
        {
            Task<DataSnapshot> request = Reference(gameId).GetValueAsync();
            Request(request, () =>
            {
                var values = request.Result.Value as Dictionary<string, object>;
                if (values == null)
                {
                    faulted?.Invoke();
                    return;
                }

                string snapshotJson = KlondikeGameSettings.LocalStatisticsSnapshot;
                FirebaseStatisticObject snapshot = string.IsNullOrEmpty(snapshotJson) ? null : JsonUtility.FromJson<FirebaseStatisticObject>(snapshotJson);
                FirebaseStatisticObject remote = FromServer(values);
                FirebaseStatisticObject local = GetLocalStatistics(snapshot == null ? 0 : snapshot.Timestamp);

                MergeType mergeType = JsonUtility.ToJson(local) == snapshotJson ? MergeType.UseServerData
                    : snapshot != null && snapshot.Timestamp == remote.Timestamp ? MergeType.UseLocalData : MergeType.Merge;
                if (mergeType == MergeType.UseServerData)
                {
                    SetLocalStatistics(remote);
                    done?.Invoke();
                }
                else
                {
                    Upload(gameId, mergeType == MergeType.UseLocalData ? local : Merge(local, remote, snapshot), done, faulted);
                }
            }, faulted);
        }

        private IEnumerator RequestRoutine(Task request, Action done, Action faulted)
        {
            do
            {
                yield return null;
            }
            while (!request.IsCompleted);

            if (request.Status == TaskStatus.RanToCompletion)
            {
                done?.Invoke();
            }
            else
            {
                faulted?.Invoke();
            }
        }

        /// <summary>
        /// The record is stamped with the time of the upload; once it is on the server, it is this
        /// device's too.
        /// </summary>
        private void Upload(string gameId, FirebaseStatisticObject data, Action done, Action faulted)
        {
            data.Timestamp = Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds);
            Request(Reference(gameId).SetValueAsync(ToServer(data)), () =>
            {
                SetLocalStatistics(data);
                done?.Invoke();
            }, faulted);
        }

        private static DatabaseReference Reference(string gameId)
        {
            return FirebaseDatabase.DefaultInstance.RootReference.Child(StatisticsKey).Child(gameId);
        }

        private static FirebaseStatisticObject GetLocalStatistics(double timestamp)
        {
            var statistics = (KlondikeStatisticsManager)ServiceManager.StatisticsManager;
            return new FirebaseStatisticObject(statistics.DrawOneStatistics, statistics.DrawThreeStatistics,
                new WinningDealStatisticObject(KlondikeGameSettings.DrawOneDealNumber, KlondikeGameSettings.DrawThreeDealNumber),
                DailyDealManager.Instance.GetDailyDealPassedList(), timestamp);
        }

        /// <summary>
        /// The statistics become this device's, and the snapshot the next sync compares with.
        /// </summary>
        private static void SetLocalStatistics(FirebaseStatisticObject data)
        {
            var statistics = (KlondikeStatisticsManager)ServiceManager.StatisticsManager;
            statistics.DrawOneStatistics = data.DrawOneGameStats;
            statistics.DrawThreeStatistics = data.DrawThreeGameStats;
            KlondikeStatisticsManager.SaveData(data.DrawOneGameStats);
            KlondikeStatisticsManager.SaveData(data.DrawThreeGameStats);
            KlondikeGameSettings.DrawOneDealNumber = data.WinningDealStats.DrawOneDealNumber;
            KlondikeGameSettings.DrawThreeDealNumber = data.WinningDealStats.DrawThreeDealNumber;
            DailyDealManager.Instance.SaveDailyDealPassedList(data.DailyDealPassedLevels);
            KlondikeGameSettings.LocalStatisticsSnapshot = JsonUtility.ToJson(data);
        }

        /// <summary>
        /// Each device goes on through the winning deals, so the further deal numbers are kept; a
        /// daily deal passed on either device counts, with this device's results for a day both
        /// passed.
        /// </summary>
        private static FirebaseStatisticObject Merge(FirebaseStatisticObject local, FirebaseStatisticObject remote, FirebaseStatisticObject snapshot)
        {
            GameStatistics drawOneBase = snapshot == null ? GameStatistics.GetEmptyStatistics(GameStatistics.drawOneName) : snapshot.DrawOneGameStats;
            GameStatistics drawThreeBase = snapshot == null ? GameStatistics.GetEmptyStatistics(GameStatistics.drawThreeName) : snapshot.DrawThreeGameStats;
            return new FirebaseStatisticObject(
                GameStatistics.MergeStatistics(local.DrawOneGameStats, remote.DrawOneGameStats, drawOneBase),
                GameStatistics.MergeStatistics(local.DrawThreeGameStats, remote.DrawThreeGameStats, drawThreeBase),
                new WinningDealStatisticObject(Math.Max(local.WinningDealStats.DrawOneDealNumber, remote.WinningDealStats.DrawOneDealNumber),
                    Math.Max(local.WinningDealStats.DrawThreeDealNumber, remote.WinningDealStats.DrawThreeDealNumber)),
                remote.DailyDealPassedLevels.Where(r => !local.DailyDealPassedLevels.Exists(l => l.Date == r.Date)).Concat(local.DailyDealPassedLevels).ToList(),
                0);
        }

        /// <summary>
        /// A record holds each part under its key, in Unity's JSON; the passed daily deals are
        /// keyed by date.
        /// </summary>
        private static Dictionary<string, object> ToServer(FirebaseStatisticObject data)
        {
            return new Dictionary<string, object>
            {
                { FirebaseStatisticObject.DRAW_ONE_GAME_STATS_KEY, JsonUtility.ToJson(data.DrawOneGameStats) },
                { FirebaseStatisticObject.DRAW_THREE_GAME_STATS_KEY, JsonUtility.ToJson(data.DrawThreeGameStats) },
                { FirebaseStatisticObject.WINNING_DEAL_KEY, JsonUtility.ToJson(data.WinningDealStats) },
                { FirebaseStatisticObject.DAILY_DEAL_PROGRESS_KEY, data.DailyDealPassedLevels.ToDictionary(l => l.Date, l => JsonUtility.ToJson(l.WinLevelResults)) },
                { FirebaseStatisticObject.TIMESTAMP_KEY, data.Timestamp },
            };
        }

        /// <summary>
        /// The server keeps no empty node, so a record with no passed daily deal has no such key.
        /// </summary>
        private static FirebaseStatisticObject FromServer(Dictionary<string, object> values)
        {
            object dailyDeals;
            values.TryGetValue(FirebaseStatisticObject.DAILY_DEAL_PROGRESS_KEY, out dailyDeals);
            var passedLevels = dailyDeals is Dictionary<string, object> days
                ? days.Select(d => new DailyDealPassedLevel(d.Key, JsonUtility.FromJson<WinLevelResults>((string)d.Value))).ToList()
                : new List<DailyDealPassedLevel>();

            return new FirebaseStatisticObject(
                JsonUtility.FromJson<GameStatistics>((string)values[FirebaseStatisticObject.DRAW_ONE_GAME_STATS_KEY]),
                JsonUtility.FromJson<GameStatistics>((string)values[FirebaseStatisticObject.DRAW_THREE_GAME_STATS_KEY]),
                JsonUtility.FromJson<WinningDealStatisticObject>((string)values[FirebaseStatisticObject.WINNING_DEAL_KEY]),
                passedLevels, Convert.ToDouble(values[FirebaseStatisticObject.TIMESTAMP_KEY]));
        }
    }
}
