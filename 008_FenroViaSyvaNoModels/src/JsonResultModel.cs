namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// Json解析model
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    public class JsonResultModel<T>
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// 数据内容
        /// </summary>
        public T data { get; set; }
    }
}
