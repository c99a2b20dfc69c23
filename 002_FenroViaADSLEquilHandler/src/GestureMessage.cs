namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 智能笔手势（驱动手势消息 lParam 的低 8 位）
    /// </summary>
    internal enum GestureMessage : byte
    {
        /// <summary>
        /// 顺时针画圈
        /// </summary>
        GestureCircleClockwise = 1,
        /// <summary>
        /// 逆时针画圈
        /// </summary>
        GestureCircleCounterClockwise = 2,
        /// <summary>
        /// 点击
        /// </summary>
        GestureClick = 3,
        /// <summary>
        /// 顺时针画两圈
        /// </summary>
        GestureDoubleCircleClockwise = 4
    }
}
