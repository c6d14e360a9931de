using NorneLin.Integrations.Framework.Http.Models.Settings;
using System.Reflection;

namespace NorneLin.Integrations.Framework.Settings
{
    /// <summary>
    /// Generic interface for defining custom settings.
    /// </summary>
    public interface ICustomSetting
    {
        /// <summary>
        /// Generates the process setting for the given property.
        /// </summary>
        /// <param name="propertyInfo">The property to generate the setting for.</param>
        /// <param name="obj">The object holding the property.</param>
        /// <returns>The generated process setting.</returns>
        BaseProcessSetting GenerateProcessSetting(PropertyInfo propertyInfo, object obj);

        /// <summary>
        /// Duplicate the current instance.
        /// </summary>
        ICustomSetting Clone();
    }
}
