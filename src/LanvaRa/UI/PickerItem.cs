/*
 * Inspector-serialized data for one picker entry: a name, a term, an icon, a settings icon and an
 * index that stays -1 unless set in the inspector, all exposed read-only.
 */
using System;
using UnityEngine;

namespace LanvaRa.UI
{
    [Serializable]
    public class PickerItem
    {
        [SerializeField]
        private string _name;
        [SerializeField]
        private string _term;
        [SerializeField]
        private Sprite _icon;
        [SerializeField]
        private Sprite _settingsIcon;
        [SerializeField]
        private int _index = -1;

        public string Term => _term;
        public Sprite Icon => _icon;
        public Sprite SettingsIcon => _settingsIcon;
        public string Name => _name;
        public int Index => _index;
    }
}
