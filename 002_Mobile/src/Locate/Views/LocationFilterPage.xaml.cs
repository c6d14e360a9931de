using Mobile.Base.Views;
using Mobile.Locate.Models;
using Mobile.Locate.ViewModels;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationFilterPage : BaseContentPage
    {
        public static readonly BindableProperty ActionNameProperty =
            BindableProperty.Create("ActionName", typeof(string), typeof(LocationFilterPage));

        public string ActionName
        {
            get => (string)GetValue(ActionNameProperty);
            set => SetValue(ActionNameProperty, value);
        }

        public static readonly BindableProperty ActionCommandProperty =
            BindableProperty.Create("ActionCommand", typeof(DelegateCommand), typeof(LocationFilterPage));

        public DelegateCommand ActionCommand
        {
            get => (DelegateCommand)GetValue(ActionCommandProperty);
            set => SetValue(ActionCommandProperty, value);
        }

        public LocationFilterPage()
        {
            InitializeComponent();
        }

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((LocationFilterPageViewModel)BindingContext).ItemSelectedCommand.Execute((LocateLocation)e.Item);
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
