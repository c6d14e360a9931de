/*
 * Lists battery states as a sub-page. A tapped row's item is cast to LocateEntityBatteryState and
 * passed to the view model's ItemSelectedCommand, so an item of any other type throws on the cast.
 */
using Mobile.Base.Views;
using Mobile.Locate.Models;
using Mobile.Locate.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatteryStateFilterPage : SubPage
    {
        public BatteryStateFilterPage()
        {
            InitializeComponent();
        }

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((BatteryStateFilterPageViewModel)BindingContext).ItemSelectedCommand.Execute((LocateEntityBatteryState)e.Item);
        }
    }
}
