/*
 * Lists entity types to filter by. A tapped item is cast to LocateEntityType and handed to the
 * view model's ItemSelectedCommand.
 */
using Mobile.Base.Views;
using Mobile.Locate.Models;
using Mobile.Locate.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TypeFilterPage : SubPage
    {
        public TypeFilterPage()
        {
            InitializeComponent();
        }

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((TypeFilterPageViewModel)BindingContext).ItemSelectedCommand.Execute((LocateEntityType)e.Item);
        }
    }
}
