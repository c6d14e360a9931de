/*
 * Shows one entity's details above a map web view that is rebuilt each time the view model raises
 * MapDataUpdated. Alerts from that view model arrive through MessagingCenter. The constructor
 * expects BindingContext to already hold an EntityDetailPageViewModel once InitializeComponent
 * returns; otherwise the cast or the event subscription fails.
 */
using System;
using Mobile.Base.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Base.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntityDetailPage : BaseContentPage
    {
        HybridWebView MapWebView;

        public EntityDetailPage()
        {
            InitializeComponent();
            var viewModel = (EntityDetailPageViewModel)BindingContext;
            viewModel.MapDataUpdated += LoadMapWebView;
            // Only messages sent by this view model reach the handler, and the tuple's items are
            // title, message and cancel text, in DisplayAlert's order.
            MessagingCenter.Subscribe<EntityDetailPageViewModel, (string, string, string)>(this, "DisplayAlert",
                async (sender, alert) => await DisplayAlert(alert.Item1, alert.Item2, alert.Item3), viewModel);
        }

        void LoadMapWebView(object sender, EventArgs e)
        {
            // Built as MapPage builds it; the view model sends one entity, not a list, as the results.
            if (MapWebView != null)
            {
                // The old web view is taken out before the new one is added, so repeated map
                // updates leave one map in the grid instead of stacking them.
                MapGrid.Children.Remove(MapWebView);
            }
            MapWebView = new HybridWebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            MapWebView.Uri = "map.html";
            // These bindings resolve against the page's BindingContext, which the web view
            // inherits once it is added to MapGrid.
            MapWebView.SetBinding(HybridWebView.MapImageDataProperty, "MapImageData");
            MapWebView.SetBinding(HybridWebView.SearchLocationProperty, "SearchLocationJson");
            MapWebView.SetBinding(HybridWebView.SearchResultsProperty, "EntityDetailsJson");
            MapWebView.SetBinding(HybridWebView.StaffLocationProperty, "StaffLocationJson");
            MapGrid.Children.Add(MapWebView);
        }
    }
}
