/*
 * Shows one statistics row: a title plus one value for each suit count, of which ShowValue keeps
 * only the selected one visible. Callers fill in the texts through set-only properties, and
 * TextSize caps the auto-size of all four texts at once.
 */
using LanvaRa.Common;
using TMPro;
using UnityEngine;

namespace LanvaRa.Spider.UI
{
    public class StatisticsCellView : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// The statistic this row shows; set in the inspector or from code.
        /// </summary>
        [SerializeField]
        private GameStatisticsType _type;
        
        [SerializeField]
        private TextMeshProUGUI _title;
        
        [SerializeField]
        private TextMeshProUGUI _suitOneValue;

        [SerializeField]
        private TextMeshProUGUI _suitTwoValue;

        [SerializeField]
        private TextMeshProUGUI _suitFourValue;

        #endregion

        #region Properties

        public GameStatisticsType Type
        {
            get => _type;
            set => _type = value;
        }
        
        public string Title
        {
            set { _title.text = value; }
        }

        /// <summary>
        /// The getter returns the title's current size; the setter caps fontSizeMax on all four
        /// texts, so auto-sized text can shrink to fit but never grow past it, and re-meshes them
        /// so the sizes are recomputed at once.
        /// </summary>
        public float TextSize
        {
            get { return _title.fontSize; }
            set
            {
                _title.fontSizeMax = value;
                _suitOneValue.fontSizeMax = value;
                _suitTwoValue.fontSizeMax = value;
                _suitFourValue.fontSizeMax = value;
                ForceMeshUpdate();
            }

        }

        public string SuitOneValue
        {
            set { _suitOneValue.text = value; }
        }

        public string SuitTwoValue
        {
            set { _suitTwoValue.text = value; }
        }

        public string SuitFourValue
        {
            set { _suitFourValue.text = value; }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// All three values are hidden first; a mode that matches no case leaves them all hidden.
        /// </summary>
        public void ShowValue(SuitCountMode suitCountMode)
        {
            _suitOneValue.gameObject.SetActive(false);
            _suitTwoValue.gameObject.SetActive(false);
            _suitFourValue.gameObject.SetActive(false);

            switch (suitCountMode)
            {
                case SuitCountMode.OneSuit:
                    _suitOneValue.gameObject.SetActive(true);
                    break;
                case SuitCountMode.TwoSuit:
                    _suitTwoValue.gameObject.SetActive(true);
                    break;
                case SuitCountMode.FourSuit:
                    _suitFourValue.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds all four text meshes now rather than at the next canvas update.
        /// </summary>
        public void ForceMeshUpdate()
        {
            _title.ForceMeshUpdate();
            _suitOneValue.ForceMeshUpdate();
            _suitTwoValue.ForceMeshUpdate();
            _suitFourValue.ForceMeshUpdate();
        }
        
        #endregion
    }
}
