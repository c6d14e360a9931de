/*
 * Stores the locate search history and favorite searches as JSON array strings in the settings
 * service, under fixed keys with "[]" as their default. The getters return that default whenever
 * the stored value is null or empty, so an unset value still parses as an empty array in
 * SearchService.
 */
using Mobile.Base;

namespace Mobile.Locate
{
    public class Settings : BaseSettings
    {
        public static readonly SettingDefault SearchHistorySetting = new SettingDefault("locate_search_history", "[]");
        public static readonly SettingDefault FavoriteSearchesSetting = new SettingDefault("locate_favorite_searches", "[]");

        /// <summary>
        /// Resets the base settings first, then writes the "[]" defaults back explicitly instead of
        /// leaving the keys empty.
        /// </summary>
        public static void ResetSettings()
        {
            BaseSettings.ResetSettings();

            SearchHistory = SearchHistorySetting.DefaultValue;
            FavoriteSearches = FavoriteSearchesSetting.DefaultValue;
        }

        public static string SearchHistory
        {
            get
            {
                string value = SettingsService.GetValue(SearchHistorySetting.Key);
                if (!string.IsNullOrEmpty(value)) { return value; }
                return SearchHistorySetting.DefaultValue;
            }
            set
            {
                SettingsService.SetValue(SearchHistorySetting.Key, value);
            }
        }

        public static string FavoriteSearches
        {
            get
            {
                string value = SettingsService.GetValue(FavoriteSearchesSetting.Key);
                if (!string.IsNullOrEmpty(value)) { return value; }
                return FavoriteSearchesSetting.DefaultValue;
            }
            set
            {
                SettingsService.SetValue(FavoriteSearchesSetting.Key, value);
            }
        }
    }
}
