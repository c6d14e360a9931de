/*
 * Applies a PaddedEntry's left and right text padding to the native text field and keeps the
 * native top and bottom padding.
 */
using Android.Content;
using Xamarin.Forms;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Text;
using static Android.Views.ViewGroup;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Internals;

[assembly: ExportRenderer(typeof(Mobile.Base.PaddedEntry), typeof(Mobile.Base.Droid.ViewRenderers.PaddedEntryRenderer))]

namespace Mobile.Base.Droid.ViewRenderers
{
    public class PaddedEntryRenderer : EntryRenderer
    {
        public PaddedEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
                return;

            var fe = e.NewElement as PaddedEntry;

            if (Control != null)
            {
                // A padding of 0 keeps the native value on that side. For example, TextPaddingLeft
                // 0 and TextPaddingRight 24 keep the default left padding and set the right to 24,
                // which Android reads as pixels.
                Control.SetPadding(
                    fe.TextPaddingLeft == 0 ? Control.PaddingLeft : fe.TextPaddingLeft,
                    Control.PaddingTop,
                    fe.TextPaddingRight == 0 ? Control.PaddingRight : fe.TextPaddingRight,
                    Control.PaddingBottom);
            }
        }
    }
}
