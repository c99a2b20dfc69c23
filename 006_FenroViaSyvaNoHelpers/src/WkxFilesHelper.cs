/*
 * Opens a wkx file as a password-protected zip archive, from a path or a stream. It copies the
 * text of property.json and the bytes of mthumbs.png into a TempFilesModel. Both InitTempFiles
 * overloads share ReadTempFiles, which reads both entries fully before the ZipFile is disposed.
 * GetTimeString formats a millisecond count for display.
 */
using System;
using System.IO;
using FenroVia.SyvaNo.Models;
using ICSharpCode.SharpZipLib.Zip;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 读取wkx微课文件的内容
    /// </summary>
    public static class WkxFilesHelper
    {
        /// <summary>
        /// 打开wkx文件，读取property.json和mthumbs.png
        /// </summary>
        /// <param name="wkxFilePath">wkx文件路径</param>
        public static TempFilesModel InitTempFiles(string wkxFilePath)
        {
            using (ZipFile zip = new ZipFile(wkxFilePath))
            {
                return ReadTempFiles(zip);
            }
        }

        /// <summary>
        /// 打开wkx文件流，读取property.json和mthumbs.png
        /// </summary>
        /// <param name="stream">wkx文件流</param>
        public static TempFilesModel InitTempFiles(Stream stream)
        {
            using (ZipFile zip = new ZipFile(stream))
            {
                return ReadTempFiles(zip);
            }
        }

        /// <summary>
        /// 毫秒转为 mm:ss（100分钟以上为 mmm:ss）
        /// </summary>
        /// <param name="time">毫秒</param>
        public static string GetTimeString(int time)
        {
            // Integer division drops leftover milliseconds: 125 999 ms gives 125 s, which is 2 min
            // 5 s, shown as "02:05". 6 000 000 ms is 100 minutes, shown as "100:00".
            time /= 1000;
            int minute = time / 60;
            int second = time % 60;
            return String.Format((minute >= 100 ? "{0:d3}:{1:d2}" : "{0:d2}:{1:d2}"), minute, second);
        }

        /// <summary>
        /// 密码取自zip注释，与 ZipHelper.UnZip 相同
        /// </summary>
        static TempFilesModel ReadTempFiles(ZipFile zip)
        {
            // The password must be set before any entry stream is opened; it comes from the
            // archive comment through Security.Decrypt.
            zip.Password = Security.Decrypt(zip.ZipFileComment);
            TempFilesModel tempFiles = new TempFilesModel();
            using (StreamReader reader = new StreamReader(zip.GetInputStream(GetEntry(zip, "property.json"))))
            {
                tempFiles.Property = reader.ReadToEnd();
            }
            using (Stream input = zip.GetInputStream(GetEntry(zip, "mthumbs.png")))
            using (MemoryStream output = new MemoryStream())
            {
                input.CopyTo(output);
                tempFiles.Mthumbs = output.ToArray();
            }
            return tempFiles;
        }

        /// <summary>
        /// 按文件名查找（较早的wkx文件条目名带有所在目录）
        /// </summary>
        static ZipEntry GetEntry(ZipFile zip, string fileName)
        {
            foreach (ZipEntry entry in zip)
            {
                // Comparing only the name part matches both "property.json" and the same name
                // under a directory; the first match in archive order wins.
                if (Path.GetFileName(entry.Name) == fileName)
                    return entry;
            }
            return null;
        }
    }
}
