/*
 * Popup page whose layout comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OptionsMenuPage : Rg.Plugins.Popup.Pages.PopupPage {
        public OptionsMenuPage() {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
