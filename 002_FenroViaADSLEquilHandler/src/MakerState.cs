namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 笔套按钮状态（驱动 PenReceivingData.PenTiming 的值，仅型号代码 4 上报）
    /// </summary>
    public enum MakerState
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 红
        /// </summary>
        Red = 1,
        /// <summary>
        /// 绿
        /// </summary>
        Green = 2,
        /// <summary>
        /// 黄
        /// </summary>
        Yellow = 3,
        /// <summary>
        /// 蓝
        /// </summary>
        Blue = 4,
        /// <summary>
        /// 笔套抬起
        /// </summary>
        PenUp = 5,
        /// <summary>
        /// 紫
        /// </summary>
        Purple = 6,
        /// <summary>
        /// 黑
        /// </summary>
        Black = 7,
        /// <summary>
        /// 橡皮擦笔帽
        /// </summary>
        EraserCap = 8,
        /// <summary>
        /// 电量低
        /// </summary>
        LowBattery = 9,
        /// <summary>
        /// 大橡皮擦
        /// </summary>
        BigEraser = 10
    }
}
