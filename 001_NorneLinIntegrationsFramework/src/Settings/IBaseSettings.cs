using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;

namespace NorneLin.Integrations.Framework.Settings
{
    /// <summary>
    /// IBase settigs interface.
    /// </summary>
    public interface IBaseSettings
    {
        /// <summary>
        /// Callback to notify of settings changed.
        /// </summary>
        event Changed SettingsChanged;

        /// <summary>
        /// Validates a value by name.
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="updatedEntry"></param>
        void ValidateProperties(NameValueCollection queryString, string updatedEntry);

        /// <summary>
        /// Validates all values.
        /// </summary>
        /// <param name="validatePending">Flag if pending changed should be validated.</param>
        void ValidateProperties(bool validatePending = false);

        /// <summary>
        /// Sets the proper encryption handler based on how the process is executing.
        /// </summary>
        void Reload();

        /// <summary>
        /// Gets set settings name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets partition name.
        /// </summary>
        string PartitionName { get; }

        /// <summary>
        /// Gets or sets message level that encryption sub-process should report at.
        /// </summary>
        MessageLevel EncryptionMessageLevel { get; set; }

        /// <summary>
        /// Sets the properties.
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="updatedEntry"></param>
        void SetProperties(string queryString, string updatedEntry);

        /// <summary>
        /// Gets properties.
        /// </summary>
        IEnumerable<PropertyInfo> GetProperties();
    }
}
