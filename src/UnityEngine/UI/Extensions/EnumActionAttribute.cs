using System;
using UnityEngine;

namespace UnityEngine.UI.Extensions
{

    /// <summary>
    /// Marks a handler method that takes a value of the given enum type, so the inspector offers its values.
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
