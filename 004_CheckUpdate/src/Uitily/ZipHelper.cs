/*
 * Packs a directory tree into a password-protected zip and unpacks such zips using SharpZipLib.
 * The password is never passed to UnZip: CreateZip stores Security.Encrypt(password) as the zip
 * comment, and both UnZip overloads read the comment back and decrypt it to get the extraction
 * password. CreateZipFiles walks the tree recursively and stores each file under its path relative
 * to the root.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace CheckUpdate.Uitily
{
    public class ZipHelper
    {
        public static void CreateZip(string sourceFilePath, string saveZipFilePath, string password)
        {
            // The trailing separator makes the later Substring(rootPath.Length) cut off exactly
            // the root. For example, root "C:\src\" and file "C:\src\a\b.txt" give the entry
            // "a\b.txt".
            if (sourceFilePath[sourceFilePath.Length - 1] != Path.DirectorySeparatorChar)
                sourceFilePath += Path.DirectorySeparatorChar;//目录分隔符

            //创建zip文件
            ZipOutputStream zipStream = new ZipOutputStream(File.Create(saveZipFilePath));
            zipStream.SetLevel(6);//压缩算法。 0 - 9
            //设置密码
            zipStream.Password = password;//注意：即使为空，也一定给穿一个String.Empty对象，不能为null
            //将密码的加密字符串保存在zip文件的注释里
            zipStream.SetComment(Security.Encrypt(zipStream.Password));
            try
            {
                CreateZipFiles(sourceFilePath, zipStream, sourceFilePath);

                zipStream.Finish();
            }
            catch
            {
                //出错时关闭并删除不完整的zip文件
                zipStream.Close();
                // On failure the partial zip is closed and deleted before the exception is
                // rethrown.
                File.Delete(saveZipFilePath);
                throw;
            }
            zipStream.Close();
        }
        //压缩
        private static void CreateZipFiles(string sourceFilePath, ZipOutputStream zipStream, string rootPath)
        {
            Crc32 crc32 = new Crc32();
            string[] fileArr = Directory.GetFileSystemEntries(sourceFilePath);
            foreach (string file in fileArr)
            {
                if (Directory.Exists(file))
                {   //目录
                    CreateZipFiles(file, zipStream, rootPath);//递归
                }
                else
                {   //文件                    
                    FileStream fileStream = File.OpenRead(file);
                    // The whole file is read into memory so that its size and CRC can be set on
                    // the entry before PutNextEntry.
                    byte[] buffer = new byte[fileStream.Length];
                    fileStream.Read(buffer, 0, buffer.Length);
                    //要缩成文件的相对路径
                    string tempfile = file.Substring(rootPath.Length).TrimStart('\\', '/');
                    ZipEntry zipEntry = new ZipEntry(tempfile);

                    // Entries get the current time rather than the file's own modification time.
                    zipEntry.DateTime = DateTime.Now;
                    zipEntry.Size = fileStream.Length;

                    fileStream.Close();

                    // One Crc32 is shared by all files in this call, so Reset clears the previous
                    // file's checksum.
                    crc32.Reset();
                    crc32.Update(buffer);
                    zipEntry.Crc = crc32.Value;

                    zipStream.PutNextEntry(zipEntry);
                    zipStream.Write(buffer, 0, buffer.Length);
                }
            }
        }

        public static bool UnZip(string fileName, string destPath)
        {
            if (!File.Exists(fileName))
                return false;

            if (!Directory.Exists(destPath))
                Directory.CreateDirectory(destPath);

            //打开压缩包
            ZipFile zipFile = new ZipFile(fileName);
            //读取密码加密字符串
            string s = zipFile.ZipFileComment;
            // Only the comment is needed here. The archive is closed before FastZip opens it again
            // by name.
            zipFile.Close();

            //获取密码
            string pwd = Security.Decrypt(s);
            FastZip fastZip = new FastZip();
            fastZip.Password = pwd;
            // The empty file filter extracts every entry.
            fastZip.ExtractZip(fileName, destPath, "");

            return true;
        }

        public static bool UnZip(Stream stream, string destPath)
        {
            if (stream == null)
                return false;

            if (Directory.Exists(destPath))
            {
                // Unlike the path overload, this one deletes the destination directory and all its
                // contents before extracting.
                Directory.Delete(destPath, true);
            }

            if (!Directory.Exists(destPath))
                Directory.CreateDirectory(destPath);

            //打开压缩包
            ZipFile zipFile = new ZipFile(stream);
            string s = zipFile.ZipFileComment;

            //获取密码
            string pwd = Security.Decrypt(s);
            FastZip fastZip = new FastZip();
            fastZip.Password = pwd;
            // Existing files are always overwritten.
            fastZip.ExtractZip(stream, destPath, FastZip.Overwrite.Always, null, "", "", true, true);

            return true;
        }

    }

}
