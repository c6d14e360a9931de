using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Base.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Buttons : ResourceDictionary
    {
        /// <summary>
        /// Loads the button style classes (Button_BRIBEVEXBLUE, PinButton) and the merged colour palette.
        /// </summary>
        public Buttons() => InitializeComponent();
    }
}
