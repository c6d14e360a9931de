using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace NorneLin.Integrations.Framework.Settings
{
    /// <summary>
    /// A setting failed validation; the message format's {0} is the setting's name.
    /// </summary>
    [Serializable]
    public class SettingException : Exception
    {
        public SettingException(PropertyInfo info, string messageFormat)
            : this(info?.Name, messageFormat)
        {
        }

        public SettingException(string name, string messageFormat)
            : base(string.Format(messageFormat, name))
        {
        }

        protected SettingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// One entry of an IDictionarySetting.
    /// </summary>
    public class DictionarySettingEntry
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
