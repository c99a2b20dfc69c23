/*
 * Packs a folder into a password-protected zip and unpacks such zips without being given the
 * password. CreateZip stores Security.Encrypt of the password as the archive comment, and both
 * UnZip overloads read that comment back and pass Security.Decrypt of it to FastZip.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System;

namespace FenroVia.SyvaNo.Helpers
{
    public class ZipHelper
    {
        public static void CreateZip(string sourceFilePath, string saveZipFilePath,string password)
        {
            //如果精品路径结尾不是“\”，就加上
            if (sourceFilePath[sourceFilePath.Length - 1] != Path.DirectorySeparatorChar)
                sourceFilePath += Path.DirectorySeparatorChar;
            //创建文件Stream
            ZipOutputStream zipStream = new ZipOutputStream(File.Create(saveZipFilePath)); //创建Zip包
            zipStream.SetLevel(6); //设置压缩属性
            zipStream.Password = password;//压缩文件加密
            // Encrypt returns null unless the password has exactly 15 characters, so UnZip can
            // recover only such passwords, like those CreatePassword makes.
            zipStream.SetComment(Security.Encrypt(zipStream.Password));
            try
            {
                // The same folder is passed as the root so entry names become paths relative to
                // it.
                CreateZipFiles(sourceFilePath, zipStream, sourceFilePath);
                zipStream.Finish();
            }
            catch
            {
                zipStream.Close();                              //出错时关闭并删除不完整的压缩包
                File.Delete(saveZipFilePath);
                throw;
            }
            zipStream.Close();
        }

        private static void CreateZipFiles(string sourceFilePath, ZipOutputStream zipStream, string rootPath)
        {
            Crc32 crc = new Crc32();
            // Subfolders are walked recursively; an empty folder adds no entry.
            string[] filesArray = Directory.GetFileSystemEntries(sourceFilePath);
            foreach (string file in filesArray)
            {
                if (Directory.Exists(file))                     //如果当前是文件夹，递归
                {
                    CreateZipFiles(file, zipStream, rootPath);
                }
                else                                            //如果是文件，开始压缩
                {
                    // Each file is read whole into memory so its CRC and size can be set before
                    // PutNextEntry.
                    FileStream fileStream = File.OpenRead(file); //打开当前文件
                    byte[] buffer = new byte[fileStream.Length]; //创建Byte缓存区
                    fileStream.Read(buffer, 0, buffer.Length); //将当前文件读入Byte缓存区
                    // With root "C:\data\" the file "C:\data\a\b.txt" becomes the entry "a\b.txt".
                    string tempFile = file.Substring(rootPath.Length).TrimStart('\\', '/');//得到当前文件相对压缩目录的路径
                    ZipEntry entry = new ZipEntry(tempFile);    //创建相应的Zip文件
                    entry.DateTime = DateTime.Now;              //设置当前文件时间为当前时间
                    entry.Size = fileStream.Length;             //设置当前文件大小
                    fileStream.Close();                         //关闭当前文件
                    crc.Reset();
                    crc.Update(buffer);                         //获得当前文件的CRC32校验值
                    entry.Crc = crc.Value;                      //设置当前文件的CRC32校验值
                    zipStream.PutNextEntry(entry);              //在Zip文件中创建当前文件
                    zipStream.Write(buffer, 0, buffer.Length);  //将缓存区中的数据写到当前文件中
                }
            }
        }

        /// <summary>        
        /// 解压zip，密码取自zip注释
        /// </summary>        
        /// <param name="fileName">zip文件路径</param>        
        /// <param name="destPath">解压路径</param>
        public static bool UnZip(string fileName, string destPath)
        {
            if (!File.Exists(fileName))
                return false;

            if (!Directory.Exists(destPath))
                Directory.CreateDirectory(destPath);
            ZipFile zip = new ZipFile(fileName);
            // The archive is opened only to read its comment, and it is closed before FastZip
            // opens the file again.
            string pwd = zip.ZipFileComment;
            zip.Close();

            // A comment that is not 40 hex digits yields a null password.
            string decrypt = Security.Decrypt(pwd);
            FastZip fastZip = new FastZip();
            fastZip.Password = decrypt;
            fastZip.ExtractZip(fileName, destPath, "");

            // True only means the file existed; extraction errors propagate as exceptions.
            return true;
        }

        public static bool UnZip(Stream stream, string destPath)
        {
            if (stream == null)
                return false;

            // Any existing destination folder is deleted with all its contents before extracting.
            if (Directory.Exists(destPath))
            {
                Directory.Delete(destPath, true);
            }

            if (!Directory.Exists(destPath))
                Directory.CreateDirectory(destPath);

            // ZipFile reads the comment from the same stream that FastZip then extracts.
            ZipFile zip = new ZipFile(stream);
            string pwd = zip.ZipFileComment;
            string decrypt = Security.Decrypt(pwd);

            FastZip fastZip = new FastZip();
            fastZip.Password = decrypt;
            // Overwrite.Always replaces existing files without a confirm callback, and the empty
            // filters select every entry.
            fastZip.ExtractZip(stream, destPath, FastZip.Overwrite.Always,null, "", "",true,true);
            return true;
        }
    }
}
