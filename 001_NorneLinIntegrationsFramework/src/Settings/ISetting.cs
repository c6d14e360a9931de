using System.Collections.Concurrent;
using NorneLin.Integrations.Framework.Http.Models.Settings;
using NorneLin.Integrations.Framework.Utils;

namespace NorneLin.Integrations.Framework.Settings
{
	/// <summary>
    /// Setting implementation to allow use in settings dictionary
    /// </summary>
    public interface ISetting
    {
        /// <summary>
        /// Key under which the setting is stored in the settings dictionary.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Untyped value; callers must cast it to the type they expect.
        /// </summary>
        object Value { get; set; }
    }
}
