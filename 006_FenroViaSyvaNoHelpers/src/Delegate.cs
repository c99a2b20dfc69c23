namespace FenroVia.SyvaNo.Helpers
{
    /// <summary>
    /// 处理完成时触发该事件
    /// </summary>
    public delegate void EventComplete(object sender, bool isSuccess);

    /// <summary>
    /// 汇报进度时触发该事件
    /// </summary>
    public delegate void EventReportProgress(object sender, double value);
}
