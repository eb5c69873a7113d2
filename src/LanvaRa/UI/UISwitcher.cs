/*
 * Shows one of two objects to match a flag; the objects are only set when IsOn is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LanvaRa.UI
{
    public class UISwitcher : MonoBehaviour
    {
        [SerializeField] private GameObject _on;
        [SerializeField] private GameObject _off;
    
        private bool _isOn;

        public bool IsOn
        {
            get { return _isOn; }
            set
            {
                _isOn = value;
                _on.SetActive(_isOn);
                _off.SetActive(!_isOn);
            }
        }

    }
}
