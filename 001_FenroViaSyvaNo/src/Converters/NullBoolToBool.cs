/*
 * Collapses a nullable bool to a plain bool for bindings: only a boxed true gives true, while
 * false, null and non-bool values all give false. ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FenroVia.SyvaNo.Converters
{
    /// <summary>
    /// 可空布尔值转布尔值
    /// </summary>
    public class NullBoolToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
