// Stand-in for Prism.Forms and Prism.Plugin.Popups (Prism library): page navigation by name and its parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Mvvm;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        int Count { get; }
        object this[string key] { get; set; }
        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public NavigationParameters() { }

        // "a=b&c=d" (an optional leading '?'), URL-decoded.
        public NavigationParameters(string query)
        {
            foreach (var pair in (query ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var i = pair.IndexOf('=');
                values[Uri.UnescapeDataString(i < 0 ? pair : pair.Substring(0, i))] = i < 0 ? null : Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
            }
        }

        /// <summary>
        /// A key already present throws ArgumentException here, whereas Prism's parameters keep
        /// both entries.
        /// </summary>
        public void Add(string key, object value) => values.Add(key, value);

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public int Count => values.Count;

        public object this[string key] { get => values.TryGetValue(key, out var v) ? v : null; set => values[key] = value; }

        // A value of another type (e.g. a string from a query) is converted when it can be.
        public bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            if (!values.TryGetValue(key, out var v))
                return false;
            if (v is T t) { value = t; return true; }
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (v == null)
                return !typeof(T).IsValueType || type != typeof(T);
            try
            {
                value = (T)(type.IsEnum ? Enum.Parse(type, v.ToString(), true) : Convert.ChangeType(v, type, CultureInfo.InvariantCulture));
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface IInitializeAsync
    {
        Task InitializeAsync(INavigationParameters parameters);
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name);
        Task NavigateAsync(string name, INavigationParameters parameters);
        Task NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated);
        Task GoBackAsync();
    }

    public static class PopupExtensions
    {
        public static Task ClearPopupStackAsync(this INavigationService navigationService) => PopupNavigation.Instance.PopAllAsync();
    }

    // "app:///X" (or the first page) replaces MainPage, clearing modal and popup stacks; "X" pushes a popup or a modal page.
    internal class PageNavigationService : INavigationService
    {
        private readonly ContainerRegistry container;
        private readonly Application app;
        private bool popping;

        public PageNavigationService(ContainerRegistry container, Application app)
        {
            this.container = container;
            this.app = app;
            // A modal page popped by someone else (the back key) is a step back too.
            app.ModalPopped += (s, e) => { if (!popping) Arrived(e.Modal, new NavigationParameters()); };
        }

        private Page Current => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;

        public Task NavigateAsync(string name) => NavigateAsync(name, null, null, true);

        public Task NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, true);

        /// <summary>
        /// useModalNavigation is ignored here, and a relative page that is not a popup is always
        /// pushed modally, while Prism honours it and pushes inside a NavigationPage when there is
        /// one; a path with several segments such as A/B is not split and fails the lookup below.
        /// </summary>
        public async Task NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var q = name.IndexOf('?');
            var p = new NavigationParameters(q < 0 ? null : name.Substring(q));
            foreach (var kv in parameters ?? new NavigationParameters())
                p[kv.Key] = kv.Value;
            var path = q < 0 ? name : name.Substring(0, q);
            var absolute = path.StartsWith("app:///") || path.StartsWith("/");
            path = path.Replace("app://", "").Trim('/');
            if (!container.Pages.TryGetValue(path, out var viewType))
                throw new InvalidOperationException($"No page registered for navigation as '{path}'");
            var page = (Page)container.Resolve(viewType);
            if (page.BindingContext == null && !page.IsSet(ViewModelLocator.AutowireViewModelProperty))
                ViewModelLocator.SetAutowireViewModel(page, true);
            (page.BindingContext as IInitialize)?.Initialize(p);
            if (page.BindingContext is IInitializeAsync init)
                await init.InitializeAsync(p);
            var left = Current;
            (left?.BindingContext as INavigationAware)?.OnNavigatedFrom(p);
            if (absolute || app.MainPage == null)
            {
                await PopupNavigation.Instance.PopAllAsync();
                popping = true;
                try
                {
                    while (app.MainPage?.Navigation.ModalStack.Count > 0)
                        await app.MainPage.Navigation.PopModalAsync(false);
                }
                finally { popping = false; }
                app.MainPage = page;
            }
            else if (page is PopupPage popup)
                await PopupNavigation.Instance.PushAsync(popup);
            else
                await app.MainPage.Navigation.PushModalAsync(page, animated);
            (page.BindingContext as INavigationAware)?.OnNavigatedTo(p);
        }

        /// <summary>
        /// Only popups and modal pages are popped here; Prism also goes back within a
        /// NavigationPage, and with nothing to pop this returns without effect.
        /// </summary>
        public async Task GoBackAsync()
        {
            var p = new NavigationParameters();
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                var left = PopupNavigation.Instance.PopupStack.Last();
                await PopupNavigation.Instance.PopAsync();
                Arrived(left, p);
            }
            else if (app.MainPage?.Navigation.ModalStack.Count > 0)
            {
                popping = true;
                Page left;
                try { left = await app.MainPage.Navigation.PopModalAsync(); }
                finally { popping = false; }
                Arrived(left, p);
            }
        }

        private void Arrived(Page left, INavigationParameters p)
        {
            (left?.BindingContext as INavigationAware)?.OnNavigatedFrom(p);
            (Current?.BindingContext as INavigationAware)?.OnNavigatedTo(p);
        }
    }
}
