/*
 * Halves a bound size, giving a corner radius of half the height, which fully rounds the ends of a
 * shape.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;

namespace FenroVia.SyvaNo.Converters
{
    public class HeightToCornerRadius :IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Zero or negative input returns the int 0, not a double; a value that is not a boxed
            // double throws.
            if ((double)value <= 0)
            {
                return 0;
            }
            else
                return (double)value / 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
