/*
 * Exception for trying to add an empty entry to a named dictionary setting; it passes the
 * dictionary name and a message template with a '{0}' placeholder to the base.
 */
using System;
using System.Runtime.Serialization;

namespace NorneLin.Integrations.Framework.Settings
{
    [Serializable]
    public class EmptyKeyDictionaryException : SettingException
    {
        public EmptyKeyDictionaryException(string dictionaryName)
            : base(dictionaryName, "Cannot add an empty entry for the '{0}' dictionary.")
        {

        }

        /// <summary>
        /// Deserialization constructor, which rebuilds the exception from SerializationInfo for the
        /// [Serializable] type.
        /// </summary>
        protected EmptyKeyDictionaryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
