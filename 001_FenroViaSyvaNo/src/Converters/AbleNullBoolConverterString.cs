/*
 * Maps a binding value to display text, in one of two modes chosen by IsComment. In comment mode a
 * non-empty string gives "view comments" text and anything else gives "post comment" text.
 * Otherwise true gives "completed", false "partly completed", and null or any non-bool value "not
 * completed".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FenroVia.SyvaNo.Converters
{
    /// <summary>
    /// 可空布尔值转文字
    /// </summary>
    public class AbleNullBoolConverterString : IValueConverter
    {
        private bool isComment;

        public bool IsComment
        {
            get { return isComment; }
            set { isComment = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool? state = value as bool?;
            if (IsComment)
            {
                string comment = value as string;
                if (!string.IsNullOrEmpty(comment))
                {
                    return "查看评论";
                }
                return "发评论";
            }

            // A non-bool value yields a null state through the as-cast, so it ends at the last
            // return.
            if (state == true)
            {
                return "已完成";
            }
            if (state == false)
            {
                return "部分完成";
            }
            return "未完成";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter; a write-back throws.
            throw new NotSupportedException();
        }
    }
}
