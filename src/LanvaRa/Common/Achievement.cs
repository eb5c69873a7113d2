/*
 * Holds one achievement's definition as Unity-serialized data plus a runtime count, and derives
 * from them whether it is unlocked and how far along it is. The comparison named by the condition
 * decides both results; the count is not serialized, so it starts at zero on each load and is set
 * from outside.
 */
using System;
using UnityEngine;

namespace LanvaRa.Common
{
    [Serializable]
    public class Achievement
    {
        [SerializeField]
        private string _id;
        
        private int _currentCount;
        
        [SerializeField]
        private int _requiredCount;
        
        [SerializeField]
        private PlatformDependentData _gsId;
        
        [SerializeField]
        private ConditionType _condition;
        
        [SerializeField]
        private bool _incremental;

        public string Id => _id;
        public int CurrentCount
        {
            get => _currentCount;
            set => _currentCount = value;
        }

        public int RequiredCount => _requiredCount;

        public string GsId => _gsId.Value;

        public ConditionType Condition => _condition;

        public bool Incremental => _incremental;

        /// <summary>
        /// Compares the runtime count with the required count using the chosen condition, and an
        /// unknown condition falls back to equality. The two "less" conditions also demand a
        /// non-zero count, so a fresh achievement is not unlocked: with Less and a requirement of
        /// 10, count 0 gives false and count 5 gives true.
        /// </summary>
        public bool Unlocked
        {
            get
            {
                switch (_condition)
                {
                    case ConditionType.Equal:
                        return _currentCount == _requiredCount;
                    case ConditionType.Greater:
                        return _currentCount > _requiredCount;
                    case ConditionType.Less:
                        return _currentCount < _requiredCount && _currentCount != 0;
                    case ConditionType.GreaterOrEqual:
                        return _currentCount >= _requiredCount;
                    case ConditionType.LessOrEqual:
                        return _currentCount <= _requiredCount && _currentCount != 0;
                    default:
                        return _currentCount == _requiredCount;
                }
            }
        }

        /// <summary>
        /// Percentage toward the goal. For the "greater" and "equal" conditions it is count over
        /// requirement, so 20 of 50 gives 40. For the "less" conditions the ratio is inverted, so a
        /// requirement of 10 with count 20 gives 50 and count 10 gives 100. Values above 100 are
        /// possible, e.g. Greater with 60 of 50 gives 120.
        /// </summary>
        public float Progress
        {
            get
            {
                switch (_condition)
                {
                    case ConditionType.Equal:
                        return (float)_currentCount / _requiredCount * 100;
                    case ConditionType.Greater:
                        return (float)_currentCount / _requiredCount * 100;
                    case ConditionType.Less:
                        return (float)_requiredCount / _currentCount * 100;
                    case ConditionType.GreaterOrEqual:
                        return (float)_currentCount / _requiredCount * 100;
                    case ConditionType.LessOrEqual:
                        return (float)_requiredCount / _currentCount * 100;
                    default:
                        return (float)_currentCount / _requiredCount * 100;
                }
            }
        }
    }
}
