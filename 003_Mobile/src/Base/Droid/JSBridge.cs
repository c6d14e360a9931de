/*
 * Gives JavaScript in the hybrid web view a jsBridge object whose exported methods forward an
 * action string to the Xamarin.Forms element or read its map image data, search results, locations
 * and popup flag. Each method first resolves the renderer from a weak reference and then its
 * current Element. When either is gone, the getters return an empty string or false and
 * InvokeAction does nothing.
 */
using Android.Webkit;
using Java.Interop;
using Java.Lang;
using Mobile.Base.Droid.ViewRenderers;
using System;

namespace Mobile.Base.Droid
{
    public class JSBridge : Java.Lang.Object
    {
        /// <summary>
        /// Held weakly, so this bridge, which the WebView keeps for its JavaScript interface, does
        /// not by itself keep the renderer alive.
        /// </summary>
        readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

        public JSBridge(HybridWebViewRenderer hybridRenderer)
        {
            hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
        }

        /// <summary>
        /// JavascriptInterface makes the method callable from page script, and Export fixes the
        /// name script uses, e.g. jsBridge.invokeAction(text).
        /// </summary>
        [Android.Webkit.JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            HybridWebViewRenderer hybridRenderer;

            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                hybridRenderer?.Element?.InvokeAction(data);
            }
        }

        [Android.Webkit.JavascriptInterface]
        [Export("getMapImageData")]
        public string GetMapImageData()
        {
            HybridWebViewRenderer hybridRenderer;

            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                // A missing element or a null property both fall back to an empty string, so
                // script always receives a string.
                return hybridRenderer?.Element?.MapImageData ?? string.Empty;
            }

            return string.Empty;
        }

        [Android.Webkit.JavascriptInterface]
        [Export("getSearchResults")]
        public string GetSearchResults()
        {
            HybridWebViewRenderer hybridRenderer;

            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                return hybridRenderer?.Element?.SearchResults ?? string.Empty;
            }

            return string.Empty;

        }

        [Android.Webkit.JavascriptInterface]
        [Export("getSearchLocation")]
        public string GetSearchLocation()
        {
            HybridWebViewRenderer hybridRenderer;

            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                return hybridRenderer?.Element?.SearchLocation ?? string.Empty;
            }

            return string.Empty;

        }

        [Android.Webkit.JavascriptInterface]
        [Export("getStaffLocation")]
        public string GetStaffLocation()
        {
            HybridWebViewRenderer hybridRenderer;

            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                return hybridRenderer?.Element?.StaffLocation ?? string.Empty;
            }

            return string.Empty;
        }

        [Android.Webkit.JavascriptInterface]
        [Export("getPopupsEnabled")]
        public bool GetPopupsEnabled()
        {
            HybridWebViewRenderer hybridRenderer;

            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                // No renderer or no element reads as popups disabled.
                return hybridRenderer?.Element?.EnablePopups ?? false;
            }

            return false;
        }
    }
}
