using System.Collections.Generic;
using System.Linq;

namespace NorneLin.Integrations.Framework.Settings
{
    /// <summary>
    /// Dictionary setting which supports pending changes.
    /// </summary>
    public interface IDictionarySetting
    {
        /// <summary>
        /// Gets xml name for the entry that should be used when read from storage.
        /// </summary>
        string EntryName { get; }

        /// <summary>
        /// Gets xml name for the setting that should be used when read from storage.
        /// </summary>
        string SettingName { get; }

        /// <summary>
        /// Gets xpath for the settings section.
        /// </summary>
        string SettingXPath { get; }

        /// <summary>
        /// Contains a value for a key as well as pending updates.
        /// </summary>
        /// <param name="key">Key to check for.</param>
        bool ContainsKey(string key);

        /// <summary>
        /// Removes a key and value from the object, or marks a key for removal if it naturally exists.
        /// </summary>
        /// <param name="key">Key to search for.</param>
        bool Remove(string key);

        /// <summary>
        /// Gets a value for a key.
        /// </summary>
        /// <param name="key">Key to search for.</param>
        DictionarySettingEntry GetValue(string key);

        /// <summary>
        /// Adds the new setting to be saved.
        /// </summary>
        /// <param name="name">Name to use on saved entry.</param>
        DictionarySettingEntry AddNewSetting(string name);

        /// <summary>
        /// Gets all entries with pending update semantics.
        /// </summary>
        IEnumerable<DictionarySettingEntry> GetEntries();

        /// <summary>
        /// Gets all the entries and returns the ones that have pending changes.
        /// </summary>
        IEnumerable<DictionarySettingEntry> GetPendingEntries();

        /// <summary>
        /// Cancels all pending changes and resets state.
        /// </summary>
        void CancelPendingChanges();

        /// <summary>
        /// Commits all pending changes to dictionary properly and resets state.
        /// </summary>
        void CommitPendingChanges();

        /// <summary>
        /// Creates a new instance of the current object, including a copy of the pending update dictionary.
        /// </summary>
        IDictionarySetting Clone();
    }
    
}
