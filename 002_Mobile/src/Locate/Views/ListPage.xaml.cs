/*
 * A Xamarin.Forms page that turns list-item taps and search-bar focus loss into calls on commands
 * taken from its binding context. ItemSelected passes the tapped cell's EntityDetail to
 * ItemSelectedCommand, and SearchBarUnfocused passes the focus event arguments to
 * SearchBarUnfocusedCommand. Whenever the binding context changes, both command properties are
 * rebound to the same-named properties of the new context.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Mobile.Base.Models.EntityDetail;
using Mobile.Base.Views;
using Xamarin.Forms;

namespace Mobile.Locate.Views
{
    public partial class ListPage : BaseContentPage
    {
        /// <summary>
        /// One-way bindable property with a null default, so taps do nothing until a command is
        /// bound.
        /// </summary>
        public static readonly BindableProperty ItemSelectedCommandProperty =
            BindableProperty.Create(
                "ItemSelectedCommand",
                typeof(ICommand),
                typeof(ListPage),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty SearchBarUnfocusedCommandProperty =
            BindableProperty.Create(
                "SearchBarUnfocusedCommand",
                typeof(ICommand),
                typeof(ListPage),
                null,
                BindingMode.OneWay);

        public ICommand ItemSelectedCommand
        {
            get => (ICommand) GetValue(ItemSelectedCommandProperty);
            set => SetValue(ItemSelectedCommandProperty, value);
        }

        public ICommand SearchBarUnfocusedCommand
        {
            get => (ICommand) GetValue(SearchBarUnfocusedCommandProperty);
            set => SetValue(SearchBarUnfocusedCommandProperty, value);
        }

        public SearchService SearchService { get; set; }

        public ListPage()
        {
            InitializeComponent();
        }

        public void ItemSelected(object sender, EventArgs e)
        {
            // The sender must be a ViewCell whose BindingContext is an EntityDetail or null, or
            // this cast throws, even when no command is bound.
            var entityDetail = (EntityDetail) ((ViewCell) sender).BindingContext;
            // CanExecute is asked with null rather than the tapped item, so a command's enable
            // check cannot depend on which entity was chosen.
            if (ItemSelectedCommand != null && ItemSelectedCommand.CanExecute(null))
            {
                ItemSelectedCommand.Execute(entityDetail);
            }
        }

        public void SearchBarUnfocused(object sender, FocusEventArgs e)
        {
            if (SearchBarUnfocusedCommand != null && SearchBarUnfocusedCommand.CanExecute(null))
            {
                // The command receives the FocusEventArgs, not the search text.
                SearchBarUnfocusedCommand.Execute(e);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            RemoveBinding(ItemSelectedCommandProperty);
            // The binding path is resolved against the page's current BindingContext, so each new
            // context supplies its own ItemSelectedCommand.
            SetBinding(ItemSelectedCommandProperty, new Binding("ItemSelectedCommand"));
            RemoveBinding(SearchBarUnfocusedCommandProperty);
            SetBinding(SearchBarUnfocusedCommandProperty, new Binding("SearchBarUnfocusedCommand"));
        }
    }
}
