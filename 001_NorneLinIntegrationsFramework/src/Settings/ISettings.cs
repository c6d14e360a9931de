using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.Settings
{
    /// <summary>
    /// Class to represent a single collection of settings
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// A concurrent dictionary keyed by setting name, so several threads can read and update
        /// settings at the same time.
        /// </summary>
        ConcurrentDictionary<string, ISetting> Settings { get; set; }

        /// <summary>
        /// Loads the current settings Returns success.
        /// </summary>
        /// <returns></returns>
        Task<bool> Load();

        /// <summary>
        /// Saves the current settings. Returns success.
        /// </summary>
        /// <returns></returns>
        Task<bool> Save();
    }
}
