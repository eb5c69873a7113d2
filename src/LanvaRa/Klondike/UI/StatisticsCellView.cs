/*
 * Displays one statistics row: a title plus separate draw-one and draw-three value labels, and
 * ShowValue leaves only one of them active. Callers pass raw numbers as strings, and the value
 * setters format them by Type. Unset or zero results become "-", Vegas scores get "$", and games
 * won gets a win percentage computed from the statistics manager's totals. Type must be set before
 * the values, because the formatting reads it.
 */
namespace LanvaRa.Klondike.UI
{
    using TMPro;

    using UnityEngine;

    public class StatisticsCellView : MonoBehaviour
    {
        /// <summary>
        /// Serialized so each cell can be configured in the inspector; it can also be changed
        /// through Type.
        /// </summary>
        [SerializeField]
        private GameStatisticsType type;

        [SerializeField]
        private TextMeshProUGUI title;

        [SerializeField]
        private TextMeshProUGUI drawOneValue;

        [SerializeField]
        private TextMeshProUGUI drawThreeValue;

        public GameStatisticsType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public string Title
        {
            set
            {
                this.title.text = value;
            }
        }

        /// <summary>
        /// The getter reports the title's current rendered size. The setter only raises the
        /// auto-size cap on all three labels, then forces a mesh update so the new cap applies at
        /// once.
        /// </summary>
        public float TextSize
        {
            get
            {
                return this.title.fontSize;
            }

            set
            {
                this.title.fontSizeMax = value;
                this.drawOneValue.fontSizeMax = value;
                this.drawThreeValue.fontSizeMax = value;

                this.ForceMeshUpdate();
            }
        }

        public string DrawOneValue
        {
            set
            {
                var valueText = string.Empty;

                if (this.Type == GameStatisticsType.LongestWinningTime || this.Type == GameStatisticsType.ShortestWinningTime || this.Type == GameStatisticsType.AverageWinningTime)
                {
                    // A time of 0 or infinity shows "-"; any other time is formatted by
                    // StringExtension.GetFormattedTime.
                    valueText = float.Parse(value) != 0f && !float.IsInfinity(float.Parse(value)) ? StringExtension.GetFormattedTime(float.Parse(value)) : "-";
                }
                else if (this.Type == GameStatisticsType.LeastWinningMoves || this.Type == GameStatisticsType.HighVegasScore || this.Type == GameStatisticsType.HighCumulativeVegasScore)
                {
                    // int.MaxValue and int.MinValue are treated as "no recorded value" and shown
                    // as "-".
                    if (int.Parse(value) == int.MaxValue || int.Parse(value) == int.MinValue)
                    {
                        valueText = "-";
                    }
                    else
                    {
                        valueText = value;
                    }

                    if (valueText != "-")
                    {
                        // Only the two Vegas high scores get a "$" suffix; least winning moves
                        // stays a bare number.
                        if (this.Type == GameStatisticsType.HighVegasScore || this.Type == GameStatisticsType.HighCumulativeVegasScore)
                        {
                            valueText += "$";
                        }
                    }
                }
                else if (this.Type == GameStatisticsType.GamesWon)
                {
                    // For example, value "3" with 4 games played gives 75 and shows "3 (75.00%)".
                    // With no games played the division is skipped and it shows 0.00%.
                    var percentText = 0f;
                    if (((KlondikeStatisticsManager)(Common.ServiceManager.StatisticsManager)).DrawOneStatistics.TotalGamesPlayed > 0)
                    {
                        percentText = (float)int.Parse(value) / (float)((KlondikeStatisticsManager)(Common.ServiceManager.StatisticsManager)).DrawOneStatistics.TotalGamesPlayed * 100f;
                    }

                    valueText = value + " (" + percentText.ToString("0.00") + "%)";
                }
                else if (this.Type == GameStatisticsType.CurrentCumulativeVegasScore)
                {
                    // The passed value is ignored here; the live cumulative score is read from the
                    // draw-one statistics.
                    valueText = ((KlondikeStatisticsManager)(Common.ServiceManager.StatisticsManager)).DrawOneStatistics.CurrentCumulativeVegasScore.ToString();
                    valueText += "$";
                }
                else
                {
                    // Most and average winning moves of 0 show "-"; every other remaining type
                    // shows the value unchanged.
                    if ((this.Type == GameStatisticsType.MostWinningMoves || this.Type == GameStatisticsType.AverageWinningMoves) && int.Parse(value) == 0)
                    {
                        valueText = "-";
                    }
                    else
                    {
                        valueText = value;
                    }
                }

                this.drawOneValue.text = valueText;
            }
        }

        /// <summary>
        /// Same formatting rules as DrawOneValue, except the percentage and the cumulative score
        /// come from the draw-three statistics.
        /// </summary>
        public string DrawThreeValue
        {
            set
            {
                var valueText = string.Empty;

                if (this.Type == GameStatisticsType.LongestWinningTime || this.Type == GameStatisticsType.ShortestWinningTime || this.Type == GameStatisticsType.AverageWinningTime)
                {
                    valueText = float.Parse(value) != 0f && !float.IsInfinity(float.Parse(value)) ? StringExtension.GetFormattedTime(float.Parse(value)) : "-";
                }
                else if (this.Type == GameStatisticsType.LeastWinningMoves || this.Type == GameStatisticsType.HighVegasScore || this.Type == GameStatisticsType.HighCumulativeVegasScore)
                {
                    if (int.Parse(value) == int.MaxValue || int.Parse(value) == int.MinValue)
                    {
                        valueText = "-";
                    }
                    else
                    {
                        valueText = value;
                    }

                    if (valueText != "-")
                    {
                        if (this.Type == GameStatisticsType.HighVegasScore || this.Type == GameStatisticsType.HighCumulativeVegasScore)
                        {
                            valueText += "$";
                        }
                    }
                }
                else if (this.Type == GameStatisticsType.GamesWon)
                {
                    var percentText = 0f;
                    if (((KlondikeStatisticsManager)(Common.ServiceManager.StatisticsManager)).DrawThreeStatistics.TotalGamesPlayed > 0)
                    {
                        percentText = (float)int.Parse(value) / (float)((KlondikeStatisticsManager)(Common.ServiceManager.StatisticsManager)).DrawThreeStatistics.TotalGamesPlayed * 100f;
                    }

                    valueText = value + " (" + percentText.ToString("0.00") + "%)";
                }
                else if (this.Type == GameStatisticsType.CurrentCumulativeVegasScore)
                {
                    valueText = ((KlondikeStatisticsManager)(Common.ServiceManager.StatisticsManager)).DrawThreeStatistics.CurrentCumulativeVegasScore.ToString();
                    valueText += "$";
                }
                else
                {
                    if ((this.Type == GameStatisticsType.MostWinningMoves || this.Type == GameStatisticsType.AverageWinningMoves) && int.Parse(value) == 0)
                    {
                        valueText = "-";
                    }
                    else
                    {
                        valueText = value;
                    }
                }

                this.drawThreeValue.text = valueText;
            }
        }

        public void ShowValue(bool isDrawOne)
        {
            if (isDrawOne)
            {
                this.drawOneValue.gameObject.SetActive(true);
                this.drawThreeValue.gameObject.SetActive(false);
            }
            else
            {
                this.drawOneValue.gameObject.SetActive(false);
                this.drawThreeValue.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Rebuilds all three text meshes now instead of waiting for TextMeshPro's next update.
        /// </summary>
        public void ForceMeshUpdate()
        {
            this.title.ForceMeshUpdate();
            this.drawOneValue.ForceMeshUpdate();
            this.drawThreeValue.ForceMeshUpdate();
        }
    }
}
