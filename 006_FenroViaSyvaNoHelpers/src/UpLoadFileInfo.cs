using System.IO;

namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 上传的文件：磁盘文件或内存中的字节
    /// </summary>
    public class UpLoadFileInfo
    {
        /// <summary>
        /// 上传磁盘文件：此时即读出内容，之后文件可删除
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="fieldName">表单字段名</param>
        public UpLoadFileInfo(string filePath, string fieldName)
            : this(File.ReadAllBytes(filePath), Path.GetFileName(filePath), fieldName)
        {
        }

        /// <summary>
        /// 上传内存中的字节
        /// </summary>
        /// <param name="data">文件内容</param>
        /// <param name="fileName">文件名</param>
        /// <param name="fieldName">表单字段名</param>
        public UpLoadFileInfo(byte[] data, string fileName, string fieldName)
        {
            Data = data;
            FileName = fileName;
            FieldName = fieldName;
        }

        /// <summary>
        /// 文件内容
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 表单字段名
        /// </summary>
        public string FieldName { get; private set; }
    }
}
