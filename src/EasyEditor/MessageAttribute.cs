using System;
using UnityEngine;

namespace EasyEditor
{
    /// <summary>
    /// MessageAttribute use to display a message box in the inspector.
    /// </summary>
    [AttributeUsage(validOn: (AttributeTargets.Field | AttributeTargets.Method), AllowMultiple = true)]
    [Serializable]
    public class MessageAttribute : System.Attribute
    {
        /// <summary>
        /// The type of the message field can be used to personalize thi message
        /// </summary>
        public MessageType messageType;      
        /// <summary>
        /// The object to personalise the message.
        /// </summary>
        public object value;
        /// <summary>
        /// The text to display.
        /// </summary>
        public string text = string.Empty;
        /// <summary>
        /// The name of the method to attach the message to.
        /// </summary>
        public string method = string.Empty;
        /// <summary>
        /// The id associated to the message.
        /// </summary>
        public string id = string.Empty;
        
        /// <summary>
        /// AllowMultiple is true, so one member can carry several messages, each with its own text.
        /// </summary>
        public MessageAttribute(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Leaves text, method and id empty and value null.
        /// </summary>
        public MessageAttribute()
        {
        }
    }
}
