/*
 * Formats a millisecond count as minutes and seconds text for WPF bindings; converting back is not
 * supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace FenroVia.SyvaNo.Converters
{
    public class DoubleToTimeString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is parsed from its string text and fractional seconds are dropped by the
            // cast to long.
            long v = (long)(double.Parse(value.ToString()) / 1000);
            int minuts = (int)v / 60;
            int seconds = (int)v % 60;
            // Example: 125000 gives 125 seconds, so "02:05"; 6000000 gives 100 minutes, so
            // "100:00" with three digits.
            return string.Format(minuts >= 100 ? "{0:d3}:{1:d2}" : "{0:d2}:{1:d2}", minuts, seconds);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
