/*
 * Pulls the item out of ListView or CollectionView selection and tap event args. Any other value
 * passes through unchanged, and converting back throws.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Mobile.Locate.Converters
{
    /// <summary>
    /// The item a list's selection or tap event carries.
    /// </summary>
    public class SelectedItemEventArgsToSelectedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case SelectedItemChangedEventArgs selected: return selected.SelectedItem;
                case ItemTappedEventArgs tapped: return tapped.Item;
                // A CollectionView may report several selected items; only the first is returned,
                // and a null or empty selection gives null.
                case SelectionChangedEventArgs selection: return selection.CurrentSelection?.FirstOrDefault();
                default: return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
