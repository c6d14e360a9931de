/*
 * Entry control with two bindable integer properties for left and right text padding, both
 * defaulting to 0.
 */
using Xamarin.Forms;

namespace Mobile.Base
{
    public class PaddedEntry : Entry
    {
        public static readonly BindableProperty TextPaddingLeftProperty = BindableProperty.Create(nameof(TextPaddingLeft), typeof(int), typeof(PaddedEntry), 0);
        public static readonly BindableProperty TextPaddingRightProperty = BindableProperty.Create(nameof(TextPaddingRight), typeof(int), typeof(PaddedEntry), 0);

        /// <summary>
        /// The wrappers go through GetValue and SetValue, so bindings, styles and XAML can set the
        /// padding like any other bindable property.
        /// </summary>
        public int TextPaddingLeft
        {
            get => (int)GetValue(TextPaddingLeftProperty);
            set => SetValue(TextPaddingLeftProperty, value);
        }

        public int TextPaddingRight
        {
            get => (int)GetValue(TextPaddingRightProperty);
            set => SetValue(TextPaddingRightProperty, value);
        }
    }
}
