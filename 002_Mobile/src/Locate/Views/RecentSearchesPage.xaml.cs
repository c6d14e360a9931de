/*
 * Lists recent searches. A tapped item is cast to SearchHistoryEntry and handed to the view
 * model's ItemSelectedCommand.
 */
using Mobile.Base.Views;
using Mobile.Locate.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecentSearchesPage : SubPage
    {
        public RecentSearchesPage()
        {
            InitializeComponent();
        }

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((RecentSearchesPageViewModel)BindingContext).ItemSelectedCommand.Execute((SearchHistoryEntry)e.Item);
        }
    }
}
