/*
 * Lists entity statuses to filter by. A tapped item must be a LocateEntityStatus, since it is cast
 * to that type before it goes to the view model's ItemSelectedCommand.
 */
using Mobile.Base.Views;
using Mobile.Locate.Models;
using Mobile.Locate.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusFilterPage : SubPage
    {
        public StatusFilterPage()
        {
            InitializeComponent();
        }

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((StatusFilterPageViewModel)BindingContext).ItemSelectedCommand.Execute((LocateEntityStatus)e.Item);
        }
    }
}
