/*
 * Fills the statistics rows for one pyramid mode from the statistics manager, with one set of rows
 * for each value of its boolean argument. UpdateValues turns the layout groups on and writes each
 * row's value. If the object is active, it then starts a coroutine. One frame later the coroutine
 * runs each minimum-text-size setup, and after one more frame it turns the layout groups off
 * again. Each row names the property it shows, and the value read by that name is shown through
 * ToString.
 */
using System.Collections;
using System.Collections.Generic;
using LanvaRa.Common;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Pyramid.UI
{
    internal class StatisticsRows : MonoBehaviour
    {
        #region Fields

        [SerializeField] private PyramidMode _pyramidMode;
        [SerializeField] private List<UIRow> _rows;
        [SerializeField] private List<UIRow> _clearAllModeRows;
        [SerializeField] private UIMinTextSize[] _minTexSizes;
        [SerializeField] private Image _background;
        [SerializeField] private Color _backColor;
        [SerializeField] private VerticalLayoutGroup[] _verticalLayoutGroups;

        #endregion Fields

        #region Methods

        public void UpdateValues()
        {
            for (int i = 0; i < _verticalLayoutGroups.Length; i++)
            {
                _verticalLayoutGroups[i].enabled = true;
            }

            int rowsCount = _rows.Count;
            for (int i = 0; i < rowsCount; i++)
            {
                UIRow row = _rows[i];
                // _rows are read with false as the second argument and _clearAllModeRows with
                // true.
                row.Value = ((PyramidStatisticsManager)ServiceManager.StatisticsManager)
                    .GetStatistics(_pyramidMode, false)
                    .GetPropertyValue(row.PropertyName)
                    .ToString();
            }

            rowsCount = _clearAllModeRows.Count;
            for (int i = 0; i < rowsCount; i++)
            {
                UIRow row = _clearAllModeRows[i];
                row.Value = ((PyramidStatisticsManager)ServiceManager.StatisticsManager)
                    .GetStatistics(_pyramidMode, true)
                    .GetPropertyValue(row.PropertyName)
                    .ToString();
            }

            // While the object is inactive, text sizing is skipped and the layout groups stay
            // enabled.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(SetTextSizeRoutine());
            }
            _background.color = _backColor;
        }

        private IEnumerator SetTextSizeRoutine()
        {
            // The first frame lets the enabled layout groups lay out the new values before text
            // sizes are set.
            yield return null;
            for (int i = 0; i < _minTexSizes.Length; i++)
            {
                _minTexSizes[i].SetUp();
            }

            // The groups are turned off only after the text sizing has had a frame to apply, which
            // fixes the final layout.
            yield return null;
            for (int i = 0; i < _verticalLayoutGroups.Length; i++)
            {
                _verticalLayoutGroups[i].enabled = false;
            }
        }
        #endregion Methods
    }
}
