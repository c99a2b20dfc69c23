namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 下载速度的事件
    /// </summary>
    /// <param name="Bps">B单位</param>
    public delegate void EventReportSpeed(object sender, double Bps);
}
