using Mobile.Base.Views;
using Mobile.Locate.Models;
using Mobile.Locate.ViewModels;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Locate.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatteryStateFilterPage : BaseContentPage
    {
        public static readonly BindableProperty ActionNameProperty =
            BindableProperty.Create("ActionName", typeof(string), typeof(BatteryStateFilterPage));

        public string ActionName
        {
            get => (string)GetValue(ActionNameProperty);
            set => SetValue(ActionNameProperty, value);
        }

        public static readonly BindableProperty ActionCommandProperty =
            BindableProperty.Create("ActionCommand", typeof(DelegateCommand), typeof(BatteryStateFilterPage));

        public DelegateCommand ActionCommand
        {
            get => (DelegateCommand)GetValue(ActionCommandProperty);
            set => SetValue(ActionCommandProperty, value);
        }

        public BatteryStateFilterPage()
        {
            InitializeComponent();
        }

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((BatteryStateFilterPageViewModel)BindingContext).ItemSelectedCommand.Execute((LocateEntityBatteryState)e.Item);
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
