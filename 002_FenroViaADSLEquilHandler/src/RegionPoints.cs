namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 手动校准的校准点
    /// </summary>
    public enum RegionPoints
    {
        /// <summary>
        /// 起点（上侧）
        /// </summary>
        StartPoint,
        /// <summary>
        /// 终点（下侧）
        /// </summary>
        EndPoint
    }
}
