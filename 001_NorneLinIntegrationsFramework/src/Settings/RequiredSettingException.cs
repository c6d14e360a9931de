/*
 * Exception for a required setting property that was left empty; it passes the property's
 * PropertyInfo and a '{0}' message template to the base.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace NorneLin.Integrations.Framework.Settings
{
    [Serializable]
    public class RequiredSettingException : SettingException
    {
        public RequiredSettingException(PropertyInfo info)
            : base(info, "The '{0}' setting is required and cannot be left empty.")
        {

        }

        /// <summary>
        /// Deserialization constructor, which lets the [Serializable] exception be restored from
        /// SerializationInfo.
        /// </summary>
        protected RequiredSettingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
