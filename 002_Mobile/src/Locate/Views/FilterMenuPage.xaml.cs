/*
 * Popup page whose content is built from its XAML markup by InitializeComponent.
 */
using Rg.Plugins.Popup.Pages;

namespace Mobile.Locate.Views
{
    public partial class FilterMenuPage : PopupPage
    {
        public FilterMenuPage()
        {
            InitializeComponent();
        }
    }
}
