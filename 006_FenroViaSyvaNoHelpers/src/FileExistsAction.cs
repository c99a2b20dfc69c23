namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// Overwrite is value zero, so an unset FileExistsAction means overwriting the existing file.
    /// </summary>
    public enum FileExistsAction
    {
        /// <summary>
        ///  覆盖原始文件;
        /// </summary>
        Overwrite,
        /// <summary>
        /// 追加数据流
        /// </summary>
        Append,
        /// <summary>
        /// 取消传输
        /// </summary>
        Cancel
    }
}
