/*
 * Backs a XAML resource dictionary whose markup is compiled at build time.
 */
using Mobile.Locate.Converters;
using Mobile.Base.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ThemeTemplates : ResourceDictionary
    {
        public ThemeTemplates()
        {
            // Fills this dictionary from its XAML; skipping it leaves it empty.
            InitializeComponent();
        }
    }
}
