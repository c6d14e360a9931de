// Stand-in for Prism.Core / Prism.Forms (Prism library): BindableBase and the view-model autowiring of pages.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prism.Ioc;
using Prism.Unity;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }

    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false,
            propertyChanged: (view, oldValue, newValue) => { if ((bool)newValue) Autowire(view); });

        public static bool GetAutowireViewModel(BindableObject view) => (bool)view.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject view, bool value) => view.SetValue(AutowireViewModelProperty, value);

        // The view model is the one registered for the view, else X.Views.FooPage -> X.ViewModels.FooPageViewModel; the app's container builds it.
        private static void Autowire(BindableObject view)
        {
            if (!(Application.Current is PrismApplication app))
                return;
            var viewType = view.GetType();
            if (!((ContainerRegistry)app.Container).ViewModels.TryGetValue(viewType, out var vmType))
                vmType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
            if (vmType != null)
                view.BindingContext = app.Container.Resolve(vmType);
        }
    }
}
