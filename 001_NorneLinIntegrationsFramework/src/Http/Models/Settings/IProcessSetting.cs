using System;
using System.Collections.Generic;

namespace NorneLin.Integrations.Framework.Http.Models.Settings
{
    /// <summary>
    /// Process setting interface.
    /// </summary>
    public interface IProcessSetting : IComparable<IProcessSetting>
    {
        /// <summary>
        /// Gets setting name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets display name for setting field (DisplayName is supposed to be in normal case, for instance it should be Database Name but not DatabaseName).
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets or sets order for setting field position.
        /// </summary>
        int Order { get; set; }

        /// <summary>
        /// Gets setting type.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets small description for the setting field.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets group name if setting field is grouped.
        /// </summary>
        string GroupName { get; }

        /// <summary>
        /// Gets group order for setting field position.
        /// </summary>
        int GroupOrder { get; }

        /// <summary>
        /// Gets or sets a list of errors.
        /// </summary>
        List<ValidationError> ValidationErrors { get; set; }

        /// <summary>
        /// Copies the properties of the given setting to its current properties.
        /// </summary>
        /// <param name="setting">The setting to copy.</param>
        void ApplySetting(IProcessSetting setting);
    }
}
