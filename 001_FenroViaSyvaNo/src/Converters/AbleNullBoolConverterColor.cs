/*
 * Maps a binding value to a new SolidColorBrush for WPF bindings. With IsCommont set, the value is
 * read as a string: null, empty or non-string values give the (8,161,239) brush, and any non-empty
 * text gives the (89,204,61) brush. Otherwise the value is read as a nullable bool: false gives
 * (89,204,61), true gives (8,161,239), and null or any non-bool value gives (249,115,80).
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Converters
{
    /// <summary>
    /// 可空布尔值转颜色
    /// </summary>
    public class AbleNullBoolConverterColor : IValueConverter
    {
        private bool isCommont;

        public bool IsCommont
        {
            get { return isCommont; }
            set { isCommont = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // IsCommont picks the mode for the whole converter instance, so string and bool
            // bindings need separate instances.
            if (IsCommont)
            {
                string comment = value as string;
                if (string.IsNullOrEmpty(comment))
                {
                    return new SolidColorBrush(Color.FromRgb(8, 161, 239));
                }
                return new SolidColorBrush(Color.FromRgb(89, 204, 61));
            }

            // A value that is not a boxed bool becomes null here and falls through to the last
            // brush.
            bool? state = value as bool?;
            if (state == false)
            {
                return new SolidColorBrush(Color.FromRgb(89, 204, 61));
            }
            if (state == true)
            {
                return new SolidColorBrush(Color.FromRgb(8, 161, 239));
            }
            return new SolidColorBrush(Color.FromRgb(249, 115, 80));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
