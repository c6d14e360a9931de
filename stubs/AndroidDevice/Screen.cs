// Stand-in for the phone's screen, touch input and system services: shows the visible Xamarin.Forms page and acts on it as a person would.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Android.Webkit;
using WebView = Android.Webkit.WebView;
using AndroidHost;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace AndroidDevice
{
    public class Screen
    {
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        readonly object alertSubscriber = new object(); // MessagingCenter holds subscribers weakly: keep this one alive
        Page shownPage;
        int settledOperations;
        List<Page> shownPopups = new List<Page>();

        public Screen()
        {
            HttpWatch.Start();
            MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName, (page, a) => { lock (alerts) alerts.Add(a); });
        }

        public void RunCommands(IEnumerable<string> lines)
        {
            WaitIdle();
            // The token is a fixed hash of the data folder, so the same data folder always
            // registers the same token; on a real device Firebase issues the token and may later
            // renew it.
            CrossFirebasePushNotification.Current.RegisterToken("fcm-" + Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Host.DataRoot))).Substring(0, 16));
            WaitIdle();
            foreach (var raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                if (line == "quit")
                    return;
                try { Execute(line); }
                catch (Exception e) { Console.WriteLine("?? " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
                WaitIdle();
            }
        }

        void Execute(string line)
        {
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "show": UI(Show); break;
                case "tap": UI(() => Tap(rest)); break;
                case "type": UI(() => Type(rest)); break;
                case "item": UI(() => Item(rest)); break;
                case "alert" when rest == "ok" || rest == "cancel": UI(() => Answer(rest == "ok")); break;
                case "back": UI(() => { if (!Answer(false, quiet: true)) Host.PressBack(); }); break;
                case "map": Map(rest); break;
                case "push": CrossFirebasePushNotification.Current.ReceiveNotification(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => (object)(p.Length > 1 ? p[1] : ""))); break;
                case "export": UI(() => Export(rest)); break;
                default: throw new ArgumentException("unknown command: " + line);
            }
        }

        static void UI(Action action) => Host.Looper.Send(action);

        // Runs the UI loop until it has been idle for a moment: nothing queued, no pool work, no fresh HTTP request,
        // and no async void method still running unless it waits for an open alert. Bounded.
        void WaitIdle()
        {
            var start = DateTime.UtcNow;
            var quiet = start;
            var active = start;
            string busy = null;
            while (DateTime.UtcNow - start < TimeSpan.FromSeconds(15))
            {
                bool changed = false;
                UI(() => changed = Refresh());
                int open, operations = Host.Looper.Operations;
                lock (alerts) open = alerts.Count;
                settledOperations = Math.Min(settledOperations, operations);
                busy = changed ? "screen changing" : Host.Looper.Pending > 0 ? "UI queue" : ThreadPool.PendingWorkItemCount > 0 ? "pool work"
                    : HttpWatch.Busy ? "HTTP request" : null;
                if (busy != null)
                    active = DateTime.UtcNow;
                else if (operations > settledOperations && open == 0)
                {
                    // An async method left waiting with nothing else going on (e.g. on an alert of a page never shown) stops counting.
                    if (DateTime.UtcNow - active < TimeSpan.FromSeconds(3)) busy = "async method running"; else settledOperations = operations;
                }
                if (busy != null)
                    quiet = DateTime.UtcNow;
                else if (DateTime.UtcNow - quiet > TimeSpan.FromMilliseconds(150))
                    return;
                Thread.Sleep(20);
            }
            Console.Error.WriteLine("[device] still busy: " + busy);
        }

        static Page BasePage()
        {
            var main = Application.Current?.MainPage;
            return main?.Navigation.ModalStack.LastOrDefault() ?? main;
        }

        static Page Visible() => PopupNavigation.Instance.PopupStack.LastOrDefault() ?? BasePage();

        // What the platform does as pages come and go: enable them, create their renderers, send Appearing/Disappearing.
        // A popup shows over its page, so the page below does not disappear.
        bool Refresh()
        {
            bool changed = false;
            var page = BasePage();
            if (page != shownPage)
            {
                shownPage?.SendDisappearing();
                shownPage = page;
                if (page != null) { Enable(page); page.SendAppearing(); }
                changed = true;
            }
            var popups = PopupNavigation.Instance.PopupStack.Cast<Page>().ToList();
            foreach (var p in shownPopups.Except(popups).Reverse()) { p.SendDisappearing(); changed = true; }
            foreach (var p in popups.Except(shownPopups)) { Enable(p); p.SendAppearing(); changed = true; }
            shownPopups = popups;
            foreach (var p in new[] { page }.Concat(popups).Where(p => p != null))
                changed |= Enable(p);
            return changed;
        }

        static bool Enable(Element root)
        {
            bool changed = false;
            foreach (var v in Tree(root, false).OfType<VisualElement>())
            {
                if (!v.IsPlatformEnabled) { v.IsPlatformEnabled = true; changed = true; }
                if (Platform.GetRenderer(v) == null && Platform.CreateRendererWithContext(v, Host.CurrentActivity) != null) changed = true;
            }
            return changed;
        }

        static IEnumerable<Element> Tree(Element e, bool visibleOnly)
        {
            if (visibleOnly && e is VisualElement v && !v.IsVisible)
                yield break;
            yield return e;
            var children = e switch
            {
                ListView _ => Enumerable.Empty<Element>(),
                ItemsView _ => Enumerable.Empty<Element>(),
                TableView t => t.Root.SelectMany(s => s),
                _ => ((IElementController)e).LogicalChildren
            };
            foreach (var c in children.ToList())
                foreach (var d in Tree(c, visibleOnly))
                    yield return d;
        }

        void Show()
        {
            var page = Visible();
            Console.WriteLine("# " + (string.IsNullOrEmpty(page?.Title) ? "" : page.Title + " ") + "(" + (page?.GetType() ?? Host.CurrentActivity?.GetType())?.Name + ")");
            if (page != null)
            {
                foreach (var e in Tree(page, true).Skip(1))
                {
                    string line = Describe(e);
                    if (line != null) Console.WriteLine(line);
                    foreach (var row in Rows(e)) Console.WriteLine("  " + row);
                }
                foreach (var t in page.ToolbarItems) Console.WriteLine("[" + t.Text + "] (toolbar)");
            }
            lock (alerts)
                foreach (var a in alerts)
                    Console.WriteLine("!! " + a.Title + ": " + a.Message + " [" + string.Join("/", new[] { a.Accept, a.Cancel }.Where(s => s != null)) + "]");
        }

        static string Describe(Element e)
        {
            string off = e is VisualElement v && !v.IsEnabled ? " (disabled)" : "";
            switch (e)
            {
                case Label l:
                    string text = l.Text ?? l.FormattedText?.ToString();
                    return string.IsNullOrEmpty(text) ? null : Clean(text);
                case Button b: return "[" + (b.AutomationId ?? Clean(b.Text)) + "] (" + Clean(b.Text) + ")" + off;
                case InputView i: return "[" + Key(i) + "] _" + (i is Entry en && en.IsPassword ? new string('*', i.Text?.Length ?? 0) : i.Text) + "_" + off;
                case EntryCell c: return "[" + Key(c) + "] _" + c.Text + "_" + (c.IsEnabled ? "" : " (disabled)");
                case ListView lv: return "[" + lv.AutomationId + "] list";
                case ItemsView iv: return "[" + iv.AutomationId + "] list";
                case View w when w.AutomationId != null && w.GestureRecognizers.OfType<TapGestureRecognizer>().Any(): return "[" + w.AutomationId + "] (tap)" + off;
            }
            return null;
        }

        static string Key(Element e) => e.AutomationId ?? (e as Entry)?.Placeholder ?? (e as SearchBar)?.Placeholder ?? (e as EntryCell)?.Label;

        // Line breaks flattened; icon-font glyphs written as \uXXXX.
        static string Clean(string s) => string.Concat((s ?? "").Replace('\n', ' ').Select(ch => ch >= '\uE000' && ch <= '\uF8FF' ? "\\u" + ((int)ch).ToString("x4") : ch.ToString()));

        static string Labels(Element root) =>
            string.Join(" | ", Tree(root, true).OfType<Label>().Select(l => l.Text).Where(s => !string.IsNullOrEmpty(s)).Select(Clean));

        // The rows of a list, numbered from 1 as `item` takes them.
        static IEnumerable<string> Rows(Element e)
        {
            var cells = RowCells(e);
            for (int i = 0; i < cells.Count; i++)
                yield return (i + 1) + ". " + (cells[i] is TextCell t ? t.Text + " | " + t.Detail : cells[i] is Element el ? Labels(el) : cells[i]?.ToString());
        }

        static List<object> RowCells(Element e)
        {
            if (e is ListView lv)
            {
                var items = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                return Enumerable.Range(0, items.Count).Select(i => (object)(items[i] is ViewCell vc ? vc.View : items[i])).ToList();
            }
            if (e is ItemsView iv)
                return (iv.ItemsSource ?? new object[0]).Cast<object>().Select(item =>
                {
                    var template = iv.ItemTemplate is DataTemplateSelector s ? s.SelectTemplate(item, iv) : iv.ItemTemplate;
                    if (!(template?.CreateContent() is View view)) return item;
                    view.BindingContext = item;
                    return view;
                }).ToList();
            return new List<object>();
        }

        void Tap(string key)
        {
            RequireNoAlert();
            var page = Visible();
            var all = Tree(page, true).ToList();
            var target = all.FirstOrDefault(e => e.AutomationId == key)
                ?? all.OfType<Button>().FirstOrDefault(b => b.Text == key)
                ?? all.OfType<Label>().Where(l => l.Text == key).Select(TapTarget).FirstOrDefault(x => x != null);
            if (target is Button b)
            {
                // A disabled button gives an error here, where on a device a tap on it is just
                // ignored.
                if (!b.IsEnabled) throw new InvalidOperationException(key + " is disabled");
                b.SendPressed();
                b.SendReleased();
                b.SendClicked();
                return;
            }
            if (TapTarget(target) is View view)
            {
                // As with buttons, a disabled view gives an error here instead of silently
                // ignoring the tap as a device would.
                if (!view.IsEnabled) throw new InvalidOperationException(key + " is disabled");
                // Each tap recognizer fires once whatever its NumberOfTapsRequired, where on a
                // device a single tap fires only the recognizers that need one tap.
                foreach (var g in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    g.SendTapped(view);
                return;
            }
            var tool = page.ToolbarItems.FirstOrDefault(t => t.Text == key) ?? throw new InvalidOperationException("nothing to tap called " + key);
            ((IMenuItemController)tool).Activate();
        }

        static View TapTarget(Element e)
        {
            for (; e != null; e = e.Parent)
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    return v;
            return null;
        }

        // type <field> <text>: the field is named by AutomationId, placeholder or cell label (the longest that fits).
        void Type(string rest)
        {
            RequireNoAlert();
            var field = Tree(Visible(), true).Where(e => (e is InputView || e is EntryCell) && Key(e) != null)
                .Where(e => rest == Key(e) || rest.StartsWith(Key(e) + " ")).OrderByDescending(e => Key(e).Length).FirstOrDefault()
                ?? throw new InvalidOperationException("no field for: " + rest);
            string text = rest.Length > Key(field).Length ? rest.Substring(Key(field).Length + 1) : "";
            if (field is EntryCell cell)
            {
                if (!cell.IsEnabled) throw new InvalidOperationException(Key(cell) + " is disabled");
                // The cell's text is set in one step and Completed follows at once, where on a
                // device the text changes key by key and Completed needs the keyboard's action
                // key.
                cell.Text = text;
                cell.SendCompleted();
                return;
            }
            var input = (InputView)field;
            if (!input.IsEnabled) throw new InvalidOperationException(Key(input) + " is disabled");
            var controller = (IElementController)input;
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            // Unlike typing on a device, the whole text is set in one assignment, so TextChanged
            // fires once with the final text rather than once per key.
            input.Text = text;
            // The search button, or Completed for an Entry, follows at once as if the keyboard's
            // action key were pressed; on a device that takes a separate press by the user.
            if (input is SearchBar bar) ((ISearchBarController)bar).OnSearchButtonPressed();
            else if (input is Entry entry) ((IEntryController)entry).SendCompleted();
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        // item <list> <n>: taps row n (from 1) of the list with that AutomationId, or of the page's only list.
        void Item(string rest)
        {
            RequireNoAlert();
            int sp = rest.LastIndexOf(' ');
            string key = sp < 0 ? "" : rest.Substring(0, sp);
            int n = int.Parse(rest.Substring(sp + 1)) - 1;
            var lists = Tree(Visible(), true).Where(e => e is ListView || e is ItemsView).ToList();
            var list = lists.FirstOrDefault(e => e.AutomationId == key) ?? (lists.Count == 1 && key == "" ? lists[0] : throw new InvalidOperationException("no list " + key));
            // A ListView row goes through NotifyRowTapped as a device tap does; a CollectionView
            // row is chosen by setting SelectedItem, and one whose SelectionMode is None gives an
            // error, where on a device the tap does nothing.
            if (list is ListView lv)
            {
                var items = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                if (n < 0 || n >= items.Count) throw new InvalidOperationException("no row " + (n + 1));
                ((IListViewController)lv).NotifyRowTapped(n, items[n]);
            }
            else if (list is SelectableItemsView sv && sv.SelectionMode != SelectionMode.None)
                sv.SelectedItem = sv.ItemsSource.Cast<object>().ElementAtOrDefault(n) ?? throw new InvalidOperationException("no row " + (n + 1));
            else
                throw new InvalidOperationException("rows of " + key + " cannot be selected");
        }

        void RequireNoAlert()
        {
            lock (alerts)
                if (alerts.Count > 0) throw new InvalidOperationException("an alert is open: answer it with alert ok/cancel");
        }

        // Answers the oldest open alert; the back key dismisses one as cancel.
        bool Answer(bool ok, bool quiet = false)
        {
            AlertArguments a;
            lock (alerts)
            {
                if (alerts.Count == 0)
                    return quiet ? false : throw new InvalidOperationException("no alert is open");
                a = alerts[0];
                alerts.RemoveAt(0);
            }
            a.SetResult(ok);
            return true;
        }

        void Export(string name)
        {
            var activity = Host.CurrentActivity;
            var method = activity?.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == name)
                ?? throw new InvalidOperationException("no [Export(\"" + name + "\")] on " + activity?.GetType().Name);
            method.Invoke(activity, null);
        }

        // map: what the page's script reads from its interfaces; map tap <type|id>: what a marker tap sends.
        // Script calls arrive off the UI thread, as on Android's JavaBridge thread.
        void Map(string rest)
        {
            WebView web = null;
            UI(() => web = Tree(Visible(), false).OfType<VisualElement>().Select(Platform.GetRenderer).Where(r => r != null)
                .Select(r => r.GetType().GetProperty("Control")?.GetValue(r) as WebView).FirstOrDefault(w => w != null));
            if (web == null)
                throw new InvalidOperationException("no web view on this page");
            if (rest.StartsWith("tap "))
            {
                web.Invoke("jsBridge", "invokeAction", rest.Substring(4).Trim());
                return;
            }
            const string assets = "file:///android_asset/";
            bool missing = web.Url != null && web.Url.StartsWith(assets) && !File.Exists(Path.Combine(AppContext.BaseDirectory, "Assets", web.Url.Substring(assets.Length)));
            Console.WriteLine("url: " + web.Url + (missing ? " (not in the app's assets)" : ""));
            foreach (var (name, target) in web.Interfaces)
                foreach (var m in target.GetType().GetMethods().Where(m => m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && m.GetParameters().Length == 0))
                {
                    string method = m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? m.Name;
                    object value = web.Invoke(name, method);
                    Console.WriteLine(name + "." + method + "(): " + (value is bool b ? (b ? "true" : "false") : value));
                }
        }
    }

    // Counts HTTP requests in flight, from the HttpClient diagnostics; a request older than 2 s (a long poll) no longer counts.
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static readonly HttpWatch instance = new HttpWatch();
        readonly ConcurrentDictionary<object, DateTime> inFlight = new ConcurrentDictionary<object, DateTime>();

        public static void Start() => DiagnosticListener.AllListeners.Subscribe(instance);
        public static bool Busy => instance.inFlight.Values.Any(t => DateTime.UtcNow - t < TimeSpan.FromSeconds(2));

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value);
            if (request == null) return;
            if (e.Key.EndsWith(".Start")) inFlight[request] = DateTime.UtcNow;
            else if (e.Key.EndsWith(".Stop")) inFlight.TryRemove(request, out _);
        }

        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }
}
