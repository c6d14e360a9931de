/*
 * Value converters for Xamarin.Forms bindings: battery state keys to a colour or an Ionicons
 * glyph, boolean negation, null and empty-string tests, a relative "time since" text, and index
 * lookups into a bound list, with the index taken from the converter parameter. Each converter is
 * stateless. Apart from BooleanNegationConverter, each converts one way only, and ConvertBack
 * throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Globalization;
using Mobile.Base.Utils.Fonts;
using NorneLin.Integrations.Framework.API;
using Xamarin.Forms;

namespace Mobile.Base.Converters
{
    /// <summary>
    /// BatteryState LogicalKey (ACTIVE, LOW, FAILURE) to the icon colour; transparent when unset.
    /// </summary>
    public class BatteryIconColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values go to the default case, as does any key other than the three
            // listed; matching is case-sensitive.
            switch (value as string)
            {
                case "ACTIVE": return Color.FromHex("#69BA59");
                case "LOW": return Color.FromHex("#EDB559");
                case "FAILURE": return Color.FromHex("#EF493B");
                default: return Color.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// BatteryState LogicalKey to its Ionicons glyph; "" when unset.
    /// </summary>
    public class BatteryIconConverter : IValueConverter
    {
        /// <summary>
        /// Uses the same keys as BatteryIconColorConverter, so each state's glyph and colour match.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as string)
            {
                case "ACTIVE": return IoniconsFont.BatteryFull;
                case "LOW": return IoniconsFont.BatteryHalf;
                case "FAILURE": return IoniconsFont.BatteryDead;
                default: return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class BooleanNegationConverter : IValueConverter
    {
        /// <summary>
        /// Null or non-bool input counts as false and returns true. ConvertBack applies the same
        /// negation, so two-way bindings round-trip.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>
    /// A date (ApiDateTime, DateTimeOffset or DateTime) to "x min ago" style text.
    /// </summary>
    public class FormatTimeSinceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A DateTime is wrapped with the local offset unless its Kind is Utc. Any other type
            // yields null, which produces an empty string.
            DateTimeOffset? date = value switch
            {
                ApiDateTime apiDate => apiDate.DateTimeOffset,
                DateTimeOffset offset => offset,
                DateTime dateTime => new DateTimeOffset(dateTime),
                _ => null
            };
            if (date == null) return "";
            // A future date gives a negative span, which reads as "just now".
            var since = DateTimeOffset.Now - date.Value;
            if (since.TotalMinutes < 1) return "just now";
            // Each unit is truncated: 90 seconds reads "1 min ago", 59 min 59 s reads "59 min
            // ago", and 25 hours reads "1 d ago".
            if (since.TotalHours < 1) return $"{(int)since.TotalMinutes} min ago";
            if (since.TotalDays < 1) return $"{(int)since.TotalHours} h ago";
            return $"{(int)since.TotalDays} d ago";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class IsNotNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// True when the bound list has an item at the index given as the parameter.
    /// </summary>
    public class ListHasIndexConverter : IValueConverter
    {
        /// <summary>
        /// The parameter is parsed from its text, so a ConverterParameter of "2" with a three-item
        /// list gives true. Non-numeric, negative or out-of-range indexes, and non-list values,
        /// give false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is IList list && int.TryParse(parameter?.ToString(), out int index) && index >= 0 && index < list.Count;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The item at the index given as the parameter, or null when the list has none there.
    /// </summary>
    public class ListItemConverter : IValueConverter
    {
        /// <summary>
        /// Uses the same index test as ListHasIndexConverter, so a binding can check with one
        /// converter and read with the other.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is IList list && int.TryParse(parameter?.ToString(), out int index) && index >= 0 && index < list.Count ? list[index] : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class StringIsNullOrEmptyConverter : IValueConverter
    {
        /// <summary>
        /// Any non-string value, not only null, counts as empty here, and counts as not filled in
        /// the next converter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => string.IsNullOrEmpty(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class StringNotNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
