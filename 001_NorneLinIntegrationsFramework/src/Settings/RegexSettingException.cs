/*
 * Exception for a setting property whose value does not meet its input criteria; it passes the
 * property's PropertyInfo and a '{0}' message template to the base.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace NorneLin.Integrations.Framework.Settings
{
    [Serializable]
    public class RegexSettingException : SettingException
    {
        public RegexSettingException(PropertyInfo info)
            : base(info, "The '{0}' setting does not match the criteria for input.")
        {

        }

        /// <summary>
        /// Deserialization constructor, which rebuilds the exception from serialized data.
        /// </summary>
        protected RegexSettingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
