/*
 * Supplies Prism with an Android platform hook that registers no extra types.
 */
using Prism;
using Prism.Ioc;
using Prism.Navigation;

namespace Mobile.Locate.Droid
{
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            //No Code
        }
    }
}
