/*
 * Loads the compiled XAML of the settings sub-page and does nothing more.
 */
using Mobile.Base.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : SubPage
    {
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
