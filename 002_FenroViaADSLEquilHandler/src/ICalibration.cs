namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 手动校准界面，由<seealso cref="EquilPen"/>在校准点击时驱动
    /// </summary>
    public interface ICalibration
    {
        /// <summary>
        /// 提示用户点击校准点：StartPoint 为上侧起点（重新开始），EndPoint 为下侧终点
        /// </summary>
        void SetPoint(RegionPoints point);

        /// <summary>
        /// 两次点击完成后询问是否保存；返回 true 时校准数据写入智能笔，false 时重新校准
        /// </summary>
        bool Save();
    }
}
