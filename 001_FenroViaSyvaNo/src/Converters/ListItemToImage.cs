/*
 * Turns a list box item into the source of the image it contains, or a fixed image path when the
 * value is null.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;

namespace FenroVia.SyvaNo.Converters
{
    public class ListItemToImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // The null branch returns a path string, while the other branch returns an
                // ImageSource.
                return "/Images/backImageList/kong.jpg";
            }
            else
            {
                // If the item's Content is not an Image, the as-cast yields null and reading
                // Source throws.
                return (((ListBoxItem)value).Content as Image).Source;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
