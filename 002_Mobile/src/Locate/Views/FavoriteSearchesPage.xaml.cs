/*
 * Lists favourite searches. A tap on a row and a click on its delete button each take the row's
 * SearchHistoryEntry from the sender's BindingContext and pass it to the matching view-model
 * command.
 */
using Mobile.Base.Views;
using Mobile.Locate.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoriteSearchesPage : SubPage
    {
        public FavoriteSearchesPage()
        {
            InitializeComponent();
        }

        void ItemTapped(object sender, System.EventArgs e)
        {
            ((FavoriteSearchesPageViewModel)BindingContext).ItemSelectedCommand.Execute((SearchHistoryEntry)((View)sender).BindingContext);
        }

        void DeleteClicked(object sender, System.EventArgs e)
        {
            ((FavoriteSearchesPageViewModel)BindingContext).DeleteFavoriteCommand.Execute((SearchHistoryEntry)((Button)sender).BindingContext);
        }
    }
}
