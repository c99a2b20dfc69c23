/*
 * Holds static default layout numbers and a converter that divides a bound value by the converter
 * parameter.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace FenroVia.SyvaNo.Converters
{
    public class AutoValueClass
    {
        /// <summary>
        /// Public static mutable fields, so every reader shares and can change the same values.
        /// </summary>
        public static double Width = 1280;
        public static double Height = 768;
        public static double Value = 1;
    }
    public class LayouToAuto : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both value and parameter are parsed from their text with the current culture; for
            // example, 640 with parameter 2 gives 320.
            double v = double.Parse(value.ToString());
            double p = double.Parse(parameter.ToString());
            // A parameter of 0 gives infinity or NaN instead of throwing.
            return v / p ;
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
