using System.IO;
using System.Windows.Media.Imaging;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 图片转换
    /// </summary>
    public static class ConverHelper
    {
        /// <summary>
        /// 字节转为图片（已冻结，可跨线程使用）
        /// </summary>
        /// <param name="bytes">图片字节</param>
        public static BitmapImage ToBitmapImage(byte[] bytes)
        {
            BitmapImage image = new BitmapImage();
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }
    }
}
