// Stand-in for Android.Webkit: a WebView that records the URL it loads and the script interfaces the page can reach.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute { }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebView : Android.Views.View
    {
        readonly Dictionary<string, Java.Lang.Object> added = new Dictionary<string, Java.Lang.Object>();
        Dictionary<string, Java.Lang.Object> page = new Dictionary<string, Java.Lang.Object>();

        public WebView(Context context) : base(context) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public IEnumerable<(string Name, Java.Lang.Object Target)> Interfaces => page.Select(p => (p.Key, p.Value));

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { lock (added) added[interfaceName] = obj; }
        public void RemoveJavascriptInterface(string interfaceName) { lock (added) added.Remove(interfaceName); }

        // As on Android, interfaces added or removed take effect for the page loaded next.
        public void LoadUrl(string url)
        {
            lock (added) page = new Dictionary<string, Java.Lang.Object>(added);
            Url = url;
        }

        // What page script reaches as window.<interfaceName>.<method>(args): only [JavascriptInterface] methods, by [Export] name.
        public object Invoke(string interfaceName, string method, params object[] args)
        {
            if (!Settings.JavaScriptEnabled || !page.TryGetValue(interfaceName, out var target))
                throw new InvalidOperationException("window." + interfaceName + " is undefined");
            var m = target.GetType().GetMethods().FirstOrDefault(x => x.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
                && (x.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? x.Name) == method)
                ?? throw new InvalidOperationException(interfaceName + "." + method + " is not a function");
            return m.Invoke(target, args);
        }
    }
}
