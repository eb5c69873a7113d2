/*
 * ScriptableObject asset holding PickerItem entries; its getter returns the serialized list
 * itself, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.UI
{
    [CreateAssetMenu(menuName = "Picker Settings/New")]
    public class PickerSettings : ScriptableObject
    {
        [SerializeField] private List<PickerItem> _pickerItems = null;

        public List<PickerItem> PickerItems => _pickerItems;
    }
}
