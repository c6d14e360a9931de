/*
 * Resource dictionary whose entries come from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Base.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Colors : ResourceDictionary
    {
        /// <summary>
        /// InitializeComponent loads the XAML entries into this dictionary.
        /// </summary>
        public Colors() => InitializeComponent();
    }
}
