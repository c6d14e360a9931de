/*
 * Declares a Xamarin.Forms view that carries a URI, map image data, search results, search and
 * staff locations as bindable strings, plus a popup flag. It also holds one string callback
 * channel: code using the view registers a callback with RegisterAction, InvokeAction forwards
 * strings to it, and Cleanup drops it. Nothing in the class itself reads the bound properties, so
 * their effect depends on whoever renders the view.
 */
using System;
using Xamarin.Forms;

namespace Mobile.Base
{
    public class HybridWebView : View
    {
        /// <summary>
        /// Only one callback is kept; a later RegisterAction replaces the earlier one.
        /// </summary>
        private Action<string> action;
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
        /// <summary>
        /// Defaults to false and binds one-way, so values flow from the source into the view only.
        /// </summary>
        public static readonly BindableProperty EnablePopupsProperty = BindableProperty.Create(
                propertyName: "EnablePopups",
                returnType: typeof(bool),
                declaringType: typeof(HybridWebView),
                defaultValue: false,
                defaultBindingMode: BindingMode.OneWay);

        public bool EnablePopups
        {
            get { return (bool)GetValue(EnablePopupsProperty); }
            set { SetValue(EnablePopupsProperty, value); }
        }
        /// <summary>
        /// Like the other string properties, it defaults to null and binds one-way from source to
        /// view.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
                propertyName: "Uri",
                returnType: typeof(string),
                declaringType: typeof(HybridWebView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay);

        public string MapImageData
        {
            get { return (string)GetValue(MapImageDataProperty); }
            set { SetValue(MapImageDataProperty, value); }
        }
        public static readonly BindableProperty MapImageDataProperty = BindableProperty.Create(
                propertyName: "MapImageData",
                returnType: typeof(string),
                declaringType: typeof(HybridWebView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay);

        public string SearchResults
        {
            get { return (string)GetValue(SearchResultsProperty); }
            set { SetValue(SearchResultsProperty, value); }
        }
        public static readonly BindableProperty SearchResultsProperty = BindableProperty.Create(
                propertyName: "SearchResults",
                returnType: typeof(string),
                declaringType: typeof(HybridWebView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay);

        public string SearchLocation
        {
            get { return (string)GetValue(SearchLocationProperty); }
            set { SetValue(SearchLocationProperty, value); }
        }
        public static readonly BindableProperty SearchLocationProperty = BindableProperty.Create(
                propertyName: "SearchLocation",
                returnType: typeof(string),
                declaringType: typeof(HybridWebView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay);

        public string StaffLocation
        {
            get { return (string)GetValue(StaffLocationProperty); }
            set { SetValue(StaffLocationProperty, value); }
        }
        public static readonly BindableProperty StaffLocationProperty = BindableProperty.Create(
                propertyName: "StaffLocation",
                returnType: typeof(string),
                declaringType: typeof(HybridWebView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay);

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        /// <summary>
        /// After this, InvokeAction does nothing, and the view no longer keeps the callback's
        /// target reachable.
        /// </summary>
        public void Cleanup()
        {
            action = null;
        }

        /// <summary>
        /// Ignores calls while no callback is registered or when data is null, so the callback
        /// never receives null.
        /// </summary>
        public void InvokeAction(string data)
        {
            if (action is null || data is null)
            {
                return;
            }
            action.Invoke(data);
        }
    }
}
