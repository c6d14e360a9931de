/*
 * Xamarin.Forms page whose whole layout comes from its XAML markup.
 */
using Xamarin.Forms;

namespace Mobile.Locate.Views
{
    public partial class PinPage : ContentPage
    {
        public PinPage()
        {
            // Loads the XAML content; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
