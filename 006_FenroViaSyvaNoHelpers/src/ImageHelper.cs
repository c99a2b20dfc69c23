/*
 * Decodes images with WPF imaging, scales them with TransformedBitmap and re-encodes them as PNG
 * bytes through EncodePng. CompressImageSize only ever shrinks an image, to at most CoverWidth
 * pixels wide, and writes the result to a file. MakeThumbnail scales up or down to a fixed
 * 64-pixel side and returns bytes.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 图片压缩和缩略图
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// 封面缩略图（mthumbs.png）的最大宽度
        /// </summary>
        const int CoverWidth = 320;

        /// <summary>
        /// MakeThumbnail 缩略图的固定高度（"H"）或固定宽度（"W"）
        /// </summary>
        const int ThumbnailSize = 64;

        /// <summary>
        /// 将图片压缩为宽度不超过 320 的PNG文件
        /// </summary>
        /// <param name="source">资源路径（如 /Images/...）或磁盘文件路径</param>
        /// <param name="destPngPath">PNG文件路径</param>
        public static void CompressImageSize(string source, string destPngPath)
        {
            BitmapSource image;
            using (Stream input = GetAssemblyFile.OpenApplicationFile(source))
            {
                // OnLoad decodes the whole image now, so the source stream can be disposed when
                // the using block ends.
                image = BitmapFrame.Create(input, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            if (image.PixelWidth > CoverWidth)
            {
                // The same factor on both axes keeps the aspect ratio: a 1280×720 image gets 0.25
                // and becomes 320×180.
                double scale = (double)CoverWidth / image.PixelWidth;
                image = new TransformedBitmap(image, new ScaleTransform(scale, scale));
            }
            File.WriteAllBytes(destPngPath, EncodePng(image));
        }

        /// <summary>
        /// 生成PNG缩略图；图片为空时原样返回
        /// </summary>
        /// <param name="image">图片</param>
        /// <param name="mode">"H" 固定高度，"W" 固定宽度，均为 64</param>
        public static byte[] MakeThumbnail(byte[] image, string mode)
        {
            if (image == null || image.Length == 0)
            {
                return image;
            }
            BitmapSource source;
            using (MemoryStream input = new MemoryStream(image))
            {
                source = BitmapFrame.Create(input, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            // Any mode other than "H" fixes the width. A 200×100 image in "W" mode gets 0.32 and
            // becomes 64×32, and images smaller than 64 are enlarged.
            double scale = mode == "H" ? (double)ThumbnailSize / source.PixelHeight : (double)ThumbnailSize / source.PixelWidth;
            return EncodePng(new TransformedBitmap(source, new ScaleTransform(scale, scale)));
        }

        static byte[] EncodePng(BitmapSource image)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (MemoryStream output = new MemoryStream())
            {
                encoder.Save(output);
                return output.ToArray();
            }
        }
    }
}
