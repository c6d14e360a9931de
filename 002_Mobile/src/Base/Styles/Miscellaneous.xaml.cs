/*
 * Resource dictionary whose entries come from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Base.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Miscellaneous : ResourceDictionary
    {
        public Miscellaneous()
        {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
