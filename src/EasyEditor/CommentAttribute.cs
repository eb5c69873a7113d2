using System;
using UnityEngine;

namespace EasyEditor
{
    /// <summary>
    /// Comment attribute use to display a message box above the targeted method or field in the inspector.
    /// </summary>
    [AttributeUsage(validOn: (AttributeTargets.Field | AttributeTargets.Method), AllowMultiple = false)]
    [Serializable]
    public class CommentAttribute : System.Attribute
    {
        /// <summary>
        /// The message to display to the user.
        /// </summary>
        public string comment = string.Empty;

        /// <summary>
        /// The only constructor, so every Comment needs text. AllowMultiple is false, so a member
        /// takes only one.
        /// </summary>
        public CommentAttribute(string comment)
        {
            this.comment = comment;
        }
    }
}
