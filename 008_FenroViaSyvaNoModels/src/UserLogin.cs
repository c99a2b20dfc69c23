/*
 * Maps a login response: Root holds the result string and a Data object with the user fields. Data
 * also exposes the Base64 icon as bytes and as a frozen BitmapImage. Both derived properties are
 * marked IgnoreDataMember so they stay out of serialization.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 用户登录
    /// </summary>
    public class UserLogin
    {
        /// <summary>
        /// 登录用户信息，名称与返回的Json字段一致
        /// </summary>
        public class Data
        {
            private ImageSource userIcon;

            public string id { get; set; }
            public string name { get; set; }
            public string userName { get; set; }
            public string telephone { get; set; }
            public string password { get; set; }
            public int schoolId { get; set; }
            /// <summary>
            /// 头像图片（Base64）
            /// </summary>
            public string icon { get; set; }

            /// <summary>
            /// 头像图片字节
            /// </summary>
            [IgnoreDataMember]
            public byte[] IconBytes
            {
                // Decodes anew on every read, returning a fresh array each time; text that is not
                // valid Base64 throws FormatException.
                get { return string.IsNullOrEmpty(icon) ? null : Convert.FromBase64String(icon); }
            }

            /// <summary>
            /// 头像，首次读取时由头像字节生成
            /// </summary>
            [IgnoreDataMember]
            public ImageSource UserIcon
            {
                // Only a non-null image is cached; while icon is empty the getter returns null and
                // tries again on the next read.
                get { return userIcon ?? (userIcon = ToBitmapImage(IconBytes)); }
                set { userIcon = value; }
            }

            /// <summary>
            /// 字节转图片
            /// </summary>
            public ImageSource ToBitmapImage(byte[] bytes)
            {
                if (bytes == null || bytes.Length == 0)
                    return null;
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes during EndInit so the image no longer needs the stream, and
                // Freeze lets it be used from other threads.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(bytes);
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        public class Root
        {
            public string result { get; set; }
            public Data data { get; set; }
        }
    }
}
