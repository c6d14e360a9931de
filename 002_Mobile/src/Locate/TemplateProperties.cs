/*
 * Holds bindable UI state shared by the locate templates through the single Instance; its static
 * fields start with the same RGB favorite-icon colour that SearchService sets when no filter
 * applies, and with loading off.
 */
using Mobile.Base;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Mobile.Locate
{
    class TemplateProperties : BindableBase, ITemplateProperties
    {
        public static readonly TemplateProperties Instance = new TemplateProperties();

        private static Color addFavoriteIconColor = Color.FromRgb(102, 209, 238);
        private static bool showLoading = false;
        public Color AddFavoriteIconColor { get => addFavoriteIconColor; set => SetProperty(ref addFavoriteIconColor, value); }
        public bool ShowLoading { get => showLoading; set => SetProperty(ref showLoading, value); }
    }
}
