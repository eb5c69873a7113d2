using System;
using UnityEngine;

namespace EasyEditor
{
    /// <summary>
    /// Tooltip attribute use to display a tooltip in the inspector.
    /// </summary>
    [AttributeUsage(validOn: (AttributeTargets.Field | AttributeTargets.Method), AllowMultiple = false)]
    [Serializable]
    public class EETooltipAttribute : System.Attribute
    {
        /// <summary>
        /// The message to be displayed in the tooltip.
        /// </summary>
        public string tooltip = string.Empty;

        /// <summary>
        /// The only constructor, so each tooltip needs text. A member takes one, since
        /// AllowMultiple is false.
        /// </summary>
        public EETooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}
