/*
 * Answers questions about the app's current page through one shared instance, resolving the app
 * through DependencyService and reading its Prism MainPage; the topmost page is the last modal
 * pushed, or MainPage when none is open.
 */
using Prism.Unity;
using System.Linq;
using Xamarin.Forms;

namespace Mobile.Base
{
    public class PageUtility
    {
        public static readonly PageUtility Instance = new PageUtility();

        public bool CurrentPageIsRootPage()
        {
            var mainPage = ((PrismApplication)DependencyService.Resolve<IBribeVexMobileApp>()).MainPage;
            return mainPage.Navigation.ModalStack.Count == 0;
        }

        public Page GetTopmostPage()
        {
            var mainPage = ((PrismApplication)DependencyService.Resolve<IBribeVexMobileApp>()).MainPage;
            if (mainPage.Navigation.ModalStack.Count > 0)
            {
                return mainPage.Navigation.ModalStack.LastOrDefault(); //last modal page added (top of stack)
            }
            else
            {
                // Pages pushed without modal navigation are not inspected, so MainPage itself is
                // returned.
                return mainPage;
            }
        }

        public string GetPageTitle()
        {
            var topmostPage = GetTopmostPage();
            return topmostPage?.Title;
        }
    }
}
