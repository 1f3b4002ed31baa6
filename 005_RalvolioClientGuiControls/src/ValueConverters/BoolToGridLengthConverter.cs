/*
 * Converts a bool into a grid row or column size for WPF bindings: true gives an auto-sized track,
 * false a zero-size one, and any non-bool value gives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ralvolio.Client.Gui.Controls.ValueConverters
{
    class BoolToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
            {
                return b ? new GridLength(1, GridUnitType.Auto) : new GridLength(0);
            }

            return null;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is GridLength gridLength)
            {
                // Only an Auto length converts back to true; a pixel or star length, including the
                // zero length Convert produces for false, gives false.
                return gridLength.IsAuto;
            }

            return null;
        }
    }
}
