// Stand-in for Prism.Unity.Forms (Prism library): the application base that builds the container and starts navigation.
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container { get; }

        protected INavigationService NavigationService { get; }

        /// <summary>
        /// Unlike Prism, this stub sets up no modules or view-model locator before calling
        /// OnInitialized.
        /// </summary>
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            var registry = new ContainerRegistry();
            Container = registry;
            NavigationService = new PageNavigationService(registry, this);
            registry.Unity.RegisterInstance(GetType(), null, this, null);
            registry.RegisterInstance<Application>(this).RegisterInstance(Container).RegisterInstance(NavigationService);
            RegisterTypes(registry);
            initializer?.RegisterTypes(registry);
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
