/*
 * Converts a bool into an element visibility for WPF bindings and back again: true shows the
 * element, false hides it, and a value of the wrong type gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Ralvolio.Client.Gui.Controls.ValueConverters
{
    class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
            {
                // False gives Hidden and not Collapsed, so the hidden element still takes up its
                // space in the layout.
                return b ? Visibility.Visible : Visibility.Hidden;
            }

            return null;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is Visibility visibility)
            {
                // Hidden and Collapsed both convert back to false.
                return visibility.Equals(Visibility.Visible);
            }

            return null;
        }
    }
}
