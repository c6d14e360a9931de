/*
 * Provides a license page whose action name and command come by binding from its binding context,
 * plus an underlined blue label that opens its Url through the platform launcher when tapped. Each
 * time the binding context changes, the page rebuilds both bindings against the new context's
 * ActionName and ActionCommand.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Prism.Commands;

namespace Mobile.Base.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LicensePage : BaseContentPage
	{
		public static readonly BindableProperty ActionNameProperty =
            BindableProperty.Create("ActionName", typeof(string), typeof(LicensePage));

		public string ActionName
        {
            get => (string)GetValue(ActionNameProperty);
            set => SetValue(ActionNameProperty, value);
        }

		public static readonly BindableProperty ActionCommandProperty =
			BindableProperty.Create("ActionCommand", typeof(DelegateCommand), typeof(LicensePage));

		public DelegateCommand ActionCommand
        {
            get => (DelegateCommand)GetValue(ActionCommandProperty);
            set => SetValue(ActionCommandProperty, value);
        }

		public LicensePage()
		{
			InitializeComponent();        
		}

		protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Removing each binding before setting it again leaves only one binding on each
            // property.
            RemoveBinding(ActionCommandProperty);
			SetBinding(ActionCommandProperty, new Xamarin.Forms.Binding("ActionCommand"));

			RemoveBinding(ActionNameProperty);
            SetBinding(ActionNameProperty, new Xamarin.Forms.Binding("ActionName"));
        }
	}

	public class HyperLinkLabel : Label
    {
        public static readonly BindableProperty UrlProperty =
            BindableProperty.Create("Url", typeof(string), typeof(HyperLinkLabel));

        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        public HyperLinkLabel()
        {
            // These are constructor defaults, so values set in XAML afterwards override them.
            TextDecorations = Xamarin.Forms.TextDecorations.Underline;
            TextColor = Color.Blue;

            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // Url is read at tap time, so a value bound after construction is the one
                    // opened.
                    await Xamarin.Essentials.Launcher.OpenAsync(Url);
                })
            });
        }
	}

}
