/*
 * Adds two to a bound integer for display; converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace FenroVia.SyvaNo.Converters
{
    public class IntToAddTwo:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; any other type makes the unboxing cast throw.
            return (int)value + 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
