/*
 * Pairs a settings key with the value BaseSettings returns when nothing, or an empty string, is
 * stored under it.
 */
namespace Mobile.Base
{
    public class SettingDefault
    {
        public string Key { get; private set; }
        public string DefaultValue { get; private set; }
        public SettingDefault(string key, string defaultValue)
        {
            Key = key;
            DefaultValue = defaultValue;
        }
    }
}
