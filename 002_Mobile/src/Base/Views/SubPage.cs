/*
 * Gives pages two bindable properties, ActionName and ActionCommand, that are rebound to the
 * same-named members of whichever view model is the current BindingContext.
 */
using Prism.Commands;
using Xamarin.Forms;

namespace Mobile.Base.Views
{
    /// <summary>
    /// A page on SubPageTemplate: carries its view model's ActionName and ActionCommand, as LicensePage does.
    /// </summary>
    public class SubPage : BaseContentPage
    {
        /// <summary>
        /// Created with no default value, so ActionName stays null until a binding supplies a
        /// value.
        /// </summary>
        public static readonly BindableProperty ActionNameProperty =
            BindableProperty.Create("ActionName", typeof(string), typeof(SubPage));

        public string ActionName
        {
            get => (string)GetValue(ActionNameProperty);
            set => SetValue(ActionNameProperty, value);
        }

        public static readonly BindableProperty ActionCommandProperty =
            BindableProperty.Create("ActionCommand", typeof(DelegateCommand), typeof(SubPage));

        public DelegateCommand ActionCommand
        {
            get => (DelegateCommand)GetValue(ActionCommandProperty);
            set => SetValue(ActionCommandProperty, value);
        }

        /// <summary>
        /// Each BindingContext change re-creates both bindings, with their paths resolved on the
        /// new context, so the properties follow whichever view model is current.
        /// </summary>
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
