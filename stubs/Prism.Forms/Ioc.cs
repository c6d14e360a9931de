// Stand-in for Prism.Core / Prism.Unity.Forms (Prism library): the container surface over the Unity container.
using System;
using System.Collections.Generic;
using Unity;
using Unity.Lifetime;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry);
    }
}

// 002 imports these namespaces; a namespace exists for the compiler only when it holds a type.
namespace Prism.AppModel { internal static class Namespace { } }

namespace Prism.Services { internal static class Namespace { } }

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
        IContainerRegistry RegisterSingleton<T>();
        IContainerRegistry RegisterInstance<T>(T instance);
        IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page;
        IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page;
    }

    public interface IContainerProvider
    {
        T Resolve<T>();
        object Resolve(Type type);
    }

    internal class ContainerRegistry : IContainerRegistry, IContainerProvider
    {
        public readonly IUnityContainer Unity = new UnityContainer();
        public readonly Dictionary<string, Type> Pages = new Dictionary<string, Type>();
        public readonly Dictionary<Type, Type> ViewModels = new Dictionary<Type, Type>();

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom { Unity.RegisterType<TFrom, TTo>(); return this; }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom { Unity.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager()); return this; }

        public IContainerRegistry RegisterSingleton<T>() { Unity.RegisterType<T>(new ContainerControlledLifetimeManager()); return this; }

        public IContainerRegistry RegisterInstance<T>(T instance) { Unity.RegisterInstance(instance); return this; }

        public IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            // Prism also registers the page in the container under this name; here the type is
            // only kept in this map, which navigation looks up and then resolves.
            Pages[name ?? typeof(TView).Name] = typeof(TView);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page
        {
            // Prism keeps this pairing in ViewModelLocationProvider instead.
            ViewModels[typeof(TView)] = typeof(TViewModel);
            return RegisterForNavigation<TView>(name);
        }

        public T Resolve<T>() => Unity.Resolve<T>();

        public object Resolve(Type type) => Unity.Resolve(type);
    }
}
