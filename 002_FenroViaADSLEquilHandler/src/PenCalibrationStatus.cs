namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 手动校准状态
    /// </summary>
    internal enum PenCalibrationStatus
    {
        /// <summary>
        /// 等待上侧点
        /// </summary>
        CalTop,
        /// <summary>
        /// 等待下侧点
        /// </summary>
        CalBottom,
        /// <summary>
        /// 校准结束
        /// </summary>
        CalEnd
    }
}
