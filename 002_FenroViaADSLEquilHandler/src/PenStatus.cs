namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 智能笔笔尖状态（驱动 PenReceivingData.PenStatus 的值）。
    /// 3 是笔尖抬起，手动校准把它当作一次点击。
    /// </summary>
    public enum PenStatus
    {
        /// <summary>
        /// 笔尖落下
        /// </summary>
        PenDown = 1,
        /// <summary>
        /// 笔尖移动
        /// </summary>
        PenMove = 2,
        /// <summary>
        /// 笔尖抬起
        /// </summary>
        PenUp = 3,
        /// <summary>
        /// 悬停
        /// </summary>
        PenHover = 4
    }
}
