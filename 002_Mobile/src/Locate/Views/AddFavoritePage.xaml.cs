/*
 * Loads the compiled XAML of a popup page from Rg.Plugins.Popup.
 */
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFavoritePage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public AddFavoritePage()
        {
            InitializeComponent();
        }
    }
}
