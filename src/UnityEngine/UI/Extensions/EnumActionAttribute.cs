using System;
using UnityEngine;

namespace UnityEngine.UI.Extensions
{

    /// <summary>
    /// Marks a field whose inspector drawing is based on the given enum type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class EnumActionAttribute : PropertyAttribute
    {          
        public System.Type EnumType;
        public EnumActionAttribute(System.Type enumType)
        {
            this.EnumType = enumType;
        }
    }
}
