using System;
using System.IO;
using System.Windows;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 读取程序资源文件（如 /Images/...）或磁盘文件
    /// </summary>
    public static class GetAssemblyFile
    {
        /// <summary>
        /// 将程序资源文件或磁盘文件复制到指定文件
        /// </summary>
        /// <param name="source">资源路径（如 /Images/backImageList/kong.jpg 或 pack://application:,,,/Images/...）或磁盘文件路径</param>
        /// <param name="destFile">目标文件</param>
        public static void GetApplicationFileAndsave(string source, string destFile)
        {
            using (Stream input = OpenApplicationFile(source))
            using (FileStream output = File.Create(destFile))
            {
                input.CopyTo(output);
            }
        }

        /// <summary>
        /// 打开磁盘文件；磁盘上没有时按程序资源打开
        /// </summary>
        /// <param name="source">磁盘文件路径或资源路径</param>
        internal static Stream OpenApplicationFile(string source)
        {
            if (File.Exists(source))
            {
                return File.OpenRead(source);
            }
            return Application.GetResourceStream(new Uri(source, UriKind.RelativeOrAbsolute)).Stream;
        }
    }
}
