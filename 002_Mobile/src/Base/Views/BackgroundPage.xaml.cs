/*
 * Code-behind for a compiled XAML page marked DontInterruptWithAlertEvents, inheriting view-model
 * lifecycle forwarding from BaseContentPage.
 */
using Xamarin.Forms.Xaml;

namespace Mobile.Base.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    [DontInterruptWithAlertEvents]
	public partial class BackgroundPage : BaseContentPage
    {
		public BackgroundPage ()
		{
			InitializeComponent ();
		}
	}
}
