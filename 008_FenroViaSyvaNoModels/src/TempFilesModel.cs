namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 从wkx文件中取出的内容
    /// </summary>
    public class TempFilesModel
    {
        /// <summary>
        /// property.json的内容
        /// </summary>
        public string Property { get; set; }
        /// <summary>
        /// mthumbs.png的字节
        /// </summary>
        public byte[] Mthumbs { get; set; }
    }
}
