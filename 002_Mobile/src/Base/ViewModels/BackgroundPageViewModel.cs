/*
 * Exposes the app's logo, loaded from an embedded image resource, for a background page to bind
 * to.
 */
using System.Reflection;
using Prism.Navigation;
using Xamarin.Forms;

namespace Mobile.Base.ViewModels
{
    public class BackgroundPageViewModel : BaseViewModel
    {
        private ImageSource logoImageSource;
        public ImageSource LogoImageSource
        {
            get => logoImageSource;
            set => SetProperty(ref logoImageSource, value);
        }

        public BackgroundPageViewModel(INavigationService navigationService)
        {
            var namespaceAssemblyName = GetType().Assembly.GetName().Name;
            // The resource name is the assembly's simple name followed by
            // .Images.product_logo.png.
            LogoImageSource = ImageSource.FromResource(namespaceAssemblyName + @".Images.product_logo.png");
        }
    }
}
