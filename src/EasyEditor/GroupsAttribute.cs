using System;
using UnityEngine;

namespace EasyEditor
{
    /// <summary>
    /// Groups attribute use to set the groups the fields of the targeted class are filtered by.
    /// </summary>
    [AttributeUsage(validOn: AttributeTargets.Class)]
    public class GroupsAttribute : Attribute
    {
        /// <summary>
        /// The group list we want to filter the field by.
        /// </summary>
        public string[] groups = { string.Empty };

        /// <summary>
        /// Replaces the single-empty-string default. With no arguments, params passes an empty
        /// array, not that default.
        /// </summary>
        public GroupsAttribute(params string[] groupList)
        {
            groups = groupList;
        }
    }
}
