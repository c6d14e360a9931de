/*
 * Shows a map in a web view and passes its events on to commands from the view model. When the
 * view model raises MapDataUpdated, the page throws away any current web view and builds a new
 * one, bound to the map image and to the search JSON properties. Clicks in the map go to
 * ItemSelectedCommand. When the search bar loses focus, SearchBarUnfocusedCommand runs. Both
 * commands are bound again each time the binding context changes.
 */
using System;
using System.Windows.Input;
using Mobile.Base.Views;
using Xamarin.Forms;
using Mobile.Locate.ViewModels;
using Mobile.Base;

namespace Mobile.Locate.Views
{
    public partial class MapPage : BaseContentPage
    {
        /// <summary>
        /// Bindable, so a binding can supply the command that receives the entity data from a click
        /// in the map.
        /// </summary>
        public static readonly BindableProperty ItemSelectedCommandProperty =
            BindableProperty.Create("ItemSelectedCommand", typeof(ICommand), typeof(MapPage));

        public ICommand ItemSelectedCommand
        {
            get => (ICommand)GetValue(ItemSelectedCommandProperty);
            set => SetValue(ItemSelectedCommandProperty, value);
        }

        public static readonly BindableProperty SearchBarUnfocusedCommandProperty =
            BindableProperty.Create("SearchBarUnfocusedCommand", typeof(ICommand), typeof(MapPage));

        public ICommand SearchBarUnfocusedCommand
        {
            get => (ICommand)GetValue(SearchBarUnfocusedCommandProperty);
            set => SetValue(SearchBarUnfocusedCommandProperty, value);
        }
        /// <summary>
        /// Only one web view is kept. It stays null until the first MapDataUpdated event.
        /// </summary>
        HybridWebView MapWebView;
        public MapPage()
        {
            // InitializeComponent must leave a MapPageViewModel in BindingContext, or the cast
            // below throws.
            InitializeComponent();
            ((MapPageViewModel)BindingContext).MapDataUpdated += LoadMapWebView;
            
        }

        void LoadMapWebView(object sender, EventArgs e)
        {
            // The old view is removed first, so each update leaves exactly one web view in the
            // grid.
            if (MapWebView != null)
            {
                MapGrid.Children.Remove(MapWebView);
            }
            MapWebView = new HybridWebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            MapWebView.Uri = "map.html";
            MapWebView.EnablePopups = true;
            // These paths resolve against the BindingContext that the view inherits from the page
            // once it is added to the grid.
            MapWebView.SetBinding(HybridWebView.MapImageDataProperty, "MapImageData");
            MapWebView.SetBinding(HybridWebView.SearchLocationProperty, "SearchService.SearchLocationJson");
            MapWebView.SetBinding(HybridWebView.SearchResultsProperty, "SearchService.SearchResultsJson");
            MapWebView.SetBinding(HybridWebView.StaffLocationProperty, "SearchService.StaffLocationJson");
            // Strings the page sends back through this action reach DetailClicked.
            MapWebView.RegisterAction(data => DetailClicked(data));

            MapGrid.Children.Add(MapWebView);

        }

        void DetailClicked(string entityData)
        {
            ICommand itemSelected = ItemSelectedCommand;
            // Nothing happens if no command is bound or the command declines the data.
            if (itemSelected != null && itemSelected.CanExecute(entityData))
            {
                itemSelected.Execute(entityData);
            }
        }

        public void SearchBarUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            ICommand searchBarUnfocused = SearchBarUnfocusedCommand;
            if (searchBarUnfocused != null && searchBarUnfocused.CanExecute(null))
            {
                searchBarUnfocused.Execute(e);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            RemoveBinding(ItemSelectedCommandProperty);
            // Binds each command property to the property of the same name on the new context.
            SetBinding(ItemSelectedCommandProperty, new Binding("ItemSelectedCommand"));
            RemoveBinding(SearchBarUnfocusedCommandProperty);
            SetBinding(SearchBarUnfocusedCommandProperty, new Binding("SearchBarUnfocusedCommand"));
        }
    }
}
