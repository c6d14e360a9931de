/*
 * Forwards appearing, disappearing and hardware back-button events to the bound view model
 * whenever BindingContext is a BaseViewModel; any other context is skipped by the as-cast.
 */
using Xamarin.Forms;

using Mobile.Base.ViewModels;

namespace Mobile.Base.Views
{
    public class BaseContentPage : ContentPage
    {
        protected override void OnDisappearing()
        {
            (BindingContext as BaseViewModel)?.OnDisappearing();
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            (BindingContext as BaseViewModel)?.OnAppearing();
        }

        // Forces the back button to respect Prism Navigation when the hardware back button is pressed
        protected override bool OnBackButtonPressed()
        {
            BaseViewModel baseViewModel = BindingContext as BaseViewModel;
            // Stays false when no BaseViewModel is bound, so the base handler decides.
            bool handled = false;
            if (baseViewModel != null)
                handled = baseViewModel.OnBackButtonPressed();

            // A true result from the view model short-circuits, so the default back navigation is
            // never invoked.
            return handled || base.OnBackButtonPressed();
        }
    }
}
