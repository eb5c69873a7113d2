using UnityEngine;
using System;

namespace EasyEditor
{
    /// <summary>
    /// This attribute allow the user to create a Horizontal block of field contain inside a Toggleable Group.
    /// </summary>
    [Serializable]
    [AttributeUsage(validOn: (AttributeTargets.Field | AttributeTargets.Method), AllowMultiple = false)]
    public class BeginHorizontalAttribute : Attribute
    {

    }
}
