/*
 * Abstract base class for one game's statistics. Subclasses supply the high-score, best-time and
 * least-moves records, how a win or loss updates them, how they are reset, and how Save and Load
 * persist them. Unity's Start calls Load once, when the component starts.
 */
using UnityEngine;

namespace LanvaRa.Common
{
    public abstract class StatisticsManager : MonoBehaviour
    {
        /// <summary>
        /// These serialized strings are only for subclasses; this class never reads them.
        /// </summary>
        [SerializeField]
        protected string _fileName;

        [SerializeField]
        protected string _projectName;

        #region Statistics data

        #region Scores
        public abstract int HighScore { get; }
        #endregion Scores

        #region GameTime
        public abstract float BestTime { get; }
        #endregion GameTime

        #region Moves
        public abstract int LeastMoves { get; }
        #endregion Moves
        #endregion Statistics data

        #region Abstract api
        protected abstract void Save();

        protected abstract void Load();

        /// <summary>
        /// A win passes in its score, elapsed time, move count and undo count. A loss passes
        /// nothing.
        /// </summary>
        public abstract void UpdateWin(int score, float elapsedTime, int moves, int undosCount);

        public abstract void UpdateLose();

        public abstract void Reset();
        #endregion Abstract api

        private void Start()
        {
            // Load runs in Start rather than Awake, so the records are only ready after the
            // object's first frame starts.
            Load();
        }
    }
}
