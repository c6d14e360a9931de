using Mobile.Base.Views;
using Mobile.Locate.ViewModels;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoriteSearchesPage : BaseContentPage
    {
        public static readonly BindableProperty ActionNameProperty =
            BindableProperty.Create("ActionName", typeof(string), typeof(FavoriteSearchesPage));

        public string ActionName
        {
            get => (string)GetValue(ActionNameProperty);
            set => SetValue(ActionNameProperty, value);
        }

        public static readonly BindableProperty ActionCommandProperty =
            BindableProperty.Create("ActionCommand", typeof(DelegateCommand), typeof(FavoriteSearchesPage));

        public DelegateCommand ActionCommand
        {
            get => (DelegateCommand)GetValue(ActionCommandProperty);
            set => SetValue(ActionCommandProperty, value);
        }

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

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            RemoveBinding(ActionCommandProperty);
            SetBinding(ActionCommandProperty, new Binding("ActionCommand"));
            RemoveBinding(ActionNameProperty);
            SetBinding(ActionNameProperty, new Binding("ActionName"));
        }
    }
}
