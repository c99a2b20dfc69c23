/*
 * Plain data for one sample of pen or eraser input: current and previous coordinates, old and new
 * pressure, pen size and color, a time and the event kind.
 */
namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 笔迹或橡皮的一个采样点
    /// </summary>
    public class PointStyle
    {
        /// <summary>
        /// 当前点
        /// </summary>
        public double cX { get; set; }
        public double cY { get; set; }
        /// <summary>
        /// 上一个点
        /// </summary>
        public double pX { get; set; }
        public double pY { get; set; }
        public double OldPress { get; set; }
        public double NewPress { get; set; }
        public double PenSize { get; set; }
        /// <summary>
        /// Each point also records the page size it was captured on.
        /// </summary>
        public double pageHeight { get; set; }
        public double pageWidth { get; set; }
        public string penColor { get; set; }
        public int time { get; set; }
        /// <summary>
        /// 1 落笔，2 移动，3 抬笔/擦除
        /// </summary>
        public int EventType { get; set; }
    }
}
