// Stand-in for Rg.Plugins.Popup: popup pages, their animation settings and the app-wide popup stack.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(object context) { }
    }
}

// 002 imports these namespaces; a namespace exists for the compiler only when it holds a type.
namespace Rg.Plugins.Popup.Contracts { internal static class Namespace { } }

namespace Rg.Plugins.Popup.Extensions { internal static class Namespace { } }

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public Rg.Plugins.Popup.Animations.ScaleAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        private readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => stack.AsReadOnly();

        // A shown popup hangs off the application, so it finds the app's resources and can show alerts.
        public Task PushAsync(PopupPage page)
        {
            page.Parent = Application.Current;
            stack.Add(page);
            return Task.CompletedTask;
        }

        public Task PopAsync()
        {
            if (stack.Count > 0)
            {
                var page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                page.Parent = null;
            }
            return Task.CompletedTask;
        }

        public async Task PopAllAsync()
        {
            while (stack.Count > 0)
                await PopAsync();
        }
    }
}
