// Stand-in for Android.App (activities), AndroidX.AppCompat, Android.Views, Android.Widget, Android.Graphics and Android.Text.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidHost;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    // Lifecycle methods are called by the host on the UI thread.
    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState) => OnCreate(savedInstanceState);
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        public virtual void OnBackPressed() => Finish();

        public void Finish() => Host.Finish(this);
        public void StartActivity(Intent intent) => Host.StartActivity(intent);

        // On the UI thread the action runs at once; from any other thread it is queued to it.
        public void RunOnUiThread(Action action)
        {
            if (Host.Looper.IsCurrentThread) action(); else Host.Looper.Post(action);
        }

        internal void Create() => OnCreate(null);
        internal void Start() => OnStart();
        internal void Resume() { OnResume(); OnPostResume(); }
        internal void Pause() => OnPause();
        internal void Stop() => OnStop();
        internal void Destroy() => OnDestroy();
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
    }

    public class ViewGroup : View { public ViewGroup(Context context) : base(context) { } }
}

namespace Android.Widget
{
    // The theme gives an edit text its padding around the text.
    public class EditText : Android.Views.View
    {
        /// <summary>
        /// This stub sets fixed pixel padding, whereas on Android the padding comes from the
        /// theme's background and scales with screen density, so a device reports other numbers.
        /// </summary>
        public EditText(Context context) : base(context) { SetPadding(12, 14, 12, 14); }
    }
}

// Namespaces the entry renderer imports.
namespace Android.Graphics { public class Rect : Java.Lang.Object { } }
namespace Android.Graphics.Drawables { public class Drawable : Java.Lang.Object { } }
namespace Android.Text { public enum InputTypes { ClassText = 1 } }
