using Mobile.Base.Views;
using Mobile.Locate.ViewModels;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecentSearchesPage : BaseContentPage
    {
        public static readonly BindableProperty ActionNameProperty =
            BindableProperty.Create("ActionName", typeof(string), typeof(RecentSearchesPage));

        public string ActionName
        {
            get => (string)GetValue(ActionNameProperty);
            set => SetValue(ActionNameProperty, value);
        }

        public static readonly BindableProperty ActionCommandProperty =
            BindableProperty.Create("ActionCommand", typeof(DelegateCommand), typeof(RecentSearchesPage));

        public DelegateCommand ActionCommand
        {
            get => (DelegateCommand)GetValue(ActionCommandProperty);
            set => SetValue(ActionCommandProperty, value);
        }

        public RecentSearchesPage()
        {
            InitializeComponent();
        }

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((RecentSearchesPageViewModel)BindingContext).ItemSelectedCommand.Execute((SearchHistoryEntry)e.Item);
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
