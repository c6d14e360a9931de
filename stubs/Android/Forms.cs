// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init with headless platform services, renderers, FormsAppCompatActivity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using AndroidHost;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized)
                return;
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new string[0]);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();
            Platform.Android.Platform.RegisterRenderers();
            IsInitialized = true;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        // As in Xamarin: handler is the element type, target its renderer.
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { Element = handler; Renderer = target; }
        internal Type Element { get; }
        internal Type Renderer { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    // Renderers come from the [assembly: ExportRenderer] lines of the loaded assemblies; one renderer per element.
    public static class Platform
    {
        static readonly Dictionary<Type, Type> handlers = new Dictionary<Type, Type>();
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        internal static void RegisterRenderers()
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var attr in a.GetCustomAttributes<ExportRendererAttribute>())
                    handlers[attr.Element] = attr.Renderer;
        }

        public static IVisualElementRenderer GetRenderer(VisualElement element) => renderers.TryGetValue(element, out var r) ? r : null;

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            for (var t = element.GetType(); t != null; t = t.BaseType)
            {
                if (handlers.TryGetValue(t, out var handler))
                {
                    var renderer = (IVisualElementRenderer)Activator.CreateInstance(handler, context);
                    renderers.AddOrUpdate(element, renderer);
                    renderer.SetElement(element);
                    return renderer;
                }
            }
            // Xamarin falls back to its built-in or default renderer; here an element whose type
            // chain has no [ExportRenderer] entry gets null.
            return null;
        }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }
        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TElement)element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : Xamarin.Forms.View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context) { }
        public TNativeView Control { get; private set; }
        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    public class FormsEditText : global::Android.Widget.EditText { public FormsEditText(Context context) : base(context) { } }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Only the native control is created here; Xamarin's EntryRenderer also copies the
            // Entry's text, placeholder, colors and other properties onto it.
            if (e.NewElement != null && Control == null)
                SetNativeControl(new FormsEditText(Context));
        }
    }

    // Shows the loaded Application and forwards the activity's lifecycle and back key to it.
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }
        Application application;
        bool started;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (started) application?.SendResume(); else application?.SendStart();
            started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }

        // The visible Forms page handles the key first (a modal page pops itself); otherwise the activity finishes.
        public override void OnBackPressed()
        {
            var page = application?.NavigationProxy.ModalStack.LastOrDefault() ?? application?.MainPage;
            if (page != null && page.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }
    }

    public class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Host.Looper.IsCurrentThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light here, where Xamarin reads the night mode from the Android configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Host.Looper.Post(action);
        public Ticker CreateTicker() => new HeadlessTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16,
            NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Subtitle => 16, NamedSize.Title => 24, _ => 14
        };
        /// <summary>
        /// Always a zero size here, where Xamarin measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        /// <summary>
        /// Throws here, where Xamarin's Android services download the stream over HTTP.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException(uri.ToString());
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        /// <summary>
        /// Only logs the uri here, where Xamarin starts an Android view intent for it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.Error.WriteLine("[device] open " + uri);
        public void QuitApplication() => Host.Looper.Quit();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Host.Looper.Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
        }
    }

    public class HeadlessTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => Host.Looper.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    public class HeadlessSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                                        Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                d[key] = new Style(typeof(Label));
            return d;
        }
    }

    public class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed values here, where Xamarin reads them from the device's display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }
}
