/*
 * Code-behind for a Xamarin.Forms page that forwards each edit of the login text to a view-model
 * command and takes focus off the password entry when its toggle is pressed. The command lives in
 * a bindable property that is rebound to the binding context's "LoginTextChangedCommand" path each
 * time the context changes, so text edits reach the current context's command.
 */
using Xamarin.Forms;
using System;
using System.Windows.Input;

namespace Mobile.Base.Views
{
    public partial class AuthPage : ContentPage
    {
        #region - Constructor -
        /// <summary>
        /// Automatically called constructor
        /// </summary>
        public AuthPage()
        {
            InitializeComponent();
        }
        #endregion
        #region - Public Properties -
        /// <summary>
        /// Defaults to null and binds one way, so the page only reads the command from its context
        /// and never writes back.
        /// </summary>
        public static readonly BindableProperty LoginTextChangedCommandProperty = BindableProperty.Create("LoginTextChangedCommand", typeof(ICommand), typeof(AuthPage), null, BindingMode.OneWay);

        public ICommand LoginTextChangedCommand
        {
            get
            {
                return (ICommand)GetValue(LoginTextChangedCommandProperty);
            }
            set
            {
                SetValue(LoginTextChangedCommandProperty, value);
            }
        }
        #endregion
        #region - Public Methods -
        public void TogglePasswordPressed(object sender, EventArgs args)
        {
            AuthPagePasswordEntry.Unfocus();
        }

        public void LoginTextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits are ignored while no command is bound or CanExecute(null) is false; the check
            // passes null even though Execute then receives the new text.
            if (LoginTextChangedCommand != null && LoginTextChangedCommand.CanExecute(null))
            {
                LoginTextChangedCommand.Execute(e.NewTextValue);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Removing the binding before setting it leaves the property with one binding per
            // context change.
            RemoveBinding(LoginTextChangedCommandProperty);
            SetBinding(LoginTextChangedCommandProperty, new Binding("LoginTextChangedCommand"));
        }
        #endregion
    }
}
