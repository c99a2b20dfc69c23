using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// 播音点（点位类）
    /// </summary>
    public class PlayPoint
    {
        /// <summary>
        /// 页面位置索引
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 点样式
        /// </summary>
        public PointStyle Point { get; set; }

        /// <summary>
        /// 播音优先度
        /// </summary>
        public int weight { get; set; }
        /// <summary>
        /// Event text of the point; its format is not checked here.
        /// </summary>
        public string eventString { get; set; }
    }
}
