/*
 * Renders the shared HybridWebView as a JavaScript-enabled Android WebView, attaching a JSBridge
 * named jsBridge and loading the element's Uri from the app's assets.
 */
using Android.Content;
using Android.Webkit;
using Mobile.Base.Droid.ViewRenderers;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Mobile.Base.HybridWebView), typeof(HybridWebViewRenderer))]

namespace Mobile.Base.Droid.ViewRenderers
{
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, WebView>
    {
        readonly Context _context;

        public HybridWebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);

            // The native WebView is created once and reused when the element is swapped.
            if (Control == null)
            {
                WebView webView = new WebView(_context);
                webView.Settings.JavaScriptEnabled = true;
                SetNativeControl(webView);
            }

            // The old element's bridge is removed and the element cleaned up before the new
            // element attaches its own.
            if (e.OldElement != null)
            {
                Control.RemoveJavascriptInterface("jsBridge");
                e.OldElement.Cleanup();
            }

            if (e.NewElement != null)
            {
                Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                Control.LoadUrl(string.Format("file:///android_asset/{0}", Element.Uri));
            }
        }
    }
}
