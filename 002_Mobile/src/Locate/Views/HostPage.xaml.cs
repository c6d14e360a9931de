/*
 * Code-behind for a Xamarin.Forms page whose content comes from XAML.
 */
using Prism.Mvvm;
using Xamarin.Forms;

namespace Mobile.Locate.Views
{
    public partial class HostPage : ContentPage
    {
        public HostPage()
        {
            // Builds the XAML-declared content; named elements are unavailable until this runs.
            InitializeComponent();
        }
    }
}
