/*
 * Turns a nullable bool into Visible or Collapsed, with the converter parameter choosing which
 * state shows the element. With no parameter, only true is Visible. Parameter "1" shows on false,
 * "2" on true and "3" on null; any other parameter always collapses. For example, a null value
 * with parameter "3" gives Visible, and the same value with no parameter gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FenroVia.SyvaNo.Converters
{
    /// <summary>
    /// 布尔值转可见性
    /// </summary>
    public class BoolToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws InvalidCastException for a non-null value that is not a bool.
            bool? state = (bool?)value;
            if (parameter == null)
            {
                // The null check must come before state.Value, which would throw on a null value.
                if (value != null && state.Value)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }

            string mode = parameter.ToString();
            // The parameter is compared as text, so a numeric 1 set in XAML matches through
            // ToString.
            switch (mode)
            {
                case "1":
                    if (state == false)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "2":
                    if (state == true)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "3":
                    if (!state.HasValue)
                    {
                        return Visibility.Visible;
                    }
                    break;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter; a write-back throws.
            throw new NotSupportedException();
        }
    }
}
