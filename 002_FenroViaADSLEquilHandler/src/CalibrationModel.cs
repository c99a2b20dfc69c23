namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 校准值（连接后自动校准时传入，目前不带数据）
    /// </summary>
    internal class CalibrationModel
    {
    }
}
