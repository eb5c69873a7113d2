using UnityEngine;
using System;

namespace EasyEditor
{
    /// <summary>
    /// This attribute is use to end a Horizontal Block. It is not required to use this attribute but makes the Decorator more readible and prevent some fuzzy bugs
    /// </summary>
    [Serializable]
    [AttributeUsage(validOn: (AttributeTargets.Field | AttributeTargets.Method), AllowMultiple = false)]
    public class EndHorizontalAttribute : Attribute
    {

    }
}
