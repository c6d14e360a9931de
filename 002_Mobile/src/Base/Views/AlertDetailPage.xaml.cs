/*
 * Loads the page's compiled XAML layout and does nothing more.
 */
using Xamarin.Forms.Xaml;

namespace Mobile.Base.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AlertDetailPage : BaseContentPage
	{
		public AlertDetailPage()
		{
			InitializeComponent();
		}
	}
}
