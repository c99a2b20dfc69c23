/*
 * Plain data describing one local wkx file: class, subject and title labels, time and duration as
 * strings, the file path and creation time. It also holds a background image as raw bytes and the
 * TempFilesModel read from the archive.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 本地wkx文件的信息（保存为同名的.json和.png）
    /// </summary>
    public class LocationWkxModel
    {
        /// <summary>
        /// 用户头像，不写入Json
        /// </summary>
        [IgnoreDataMember]
        public ImageSource UsreIco { get; set; }
        public byte[] BackImage { get; set; }
        public string ClassName { get; set; }
        public string Subject { get; set; }
        public string SubjectCode { get; set; }
        public string Title { get; set; }
        public string Time { get; set; }
        public string FilePath { get; set; }
        public string Duration { get; set; }
        public TempFilesModel tempFiles { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
