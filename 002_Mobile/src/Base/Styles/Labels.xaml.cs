using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Base.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class Labels : ResourceDictionary
	{
		/// <summary>
		///     Class that holds all the styling for the labels throughout the mobile app.  If nothing is
		///     specified in the Xaml element itself, then the application will utilize the below styling methods.
		/// </summary>
		public Labels()
		{
			// Loads the compiled XAML styles and merged colour palette; without it the dictionary
			// stays empty.
			InitializeComponent();
	    }
    }
}
