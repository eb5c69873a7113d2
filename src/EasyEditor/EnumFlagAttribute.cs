using UnityEngine;

namespace EasyEditor
{
    /// <summary>
    /// Property attribute use with enum values to display the enum as a flagged enum
    /// </summary>
    public class EnumFlagAttribute : PropertyAttribute
    {
        /// <summary>
        /// The name of the enum to display.
        /// </summary>
        public string enumName = string.Empty;

        /// <summary>
        /// Leaves enumName as the empty string.
        /// </summary>
        public EnumFlagAttribute()
        {
        }

        /// <summary>
        /// name is stored as given, null included.
        /// </summary>
        public EnumFlagAttribute(string name)
        {
            enumName = name;
        }
    }
}
