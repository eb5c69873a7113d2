/*
 * Text reads straight from the TextMeshPro label. When a Localize component is assigned, a written
 * value goes to it as a term instead of to the label, so the text read back may not equal the
 * value written.
 */
using I2.Loc;
using LanvaRa.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.UI
{
    public class UIButton : UIElement
    {
        #region Fields
        
        [SerializeField]
        private TextMeshProUGUI _label;
        [SerializeField]
        private Localize _localize;

        #endregion
        #region Public Methods
        
        public string Text
        {
            get { return _label.text; }
            set
            {
                if (_localize != null)
                {
                    _localize.SetTerm(value);
                }
                else
                {
                    _label.text = value;
                }
            }
        }
        
        #endregion
    };
}
