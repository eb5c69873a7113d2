/*
 * A UIElement with title and value texts; Value reads and writes only the value text.
 */
using UnityEngine;
using TMPro;

namespace LanvaRa.UI
{
    public class UILabel : UIElement
    {
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _value;
        
        public string Value
        {
            get { return _value.text; }
            set { _value.text = value; }
        }
    }
}
