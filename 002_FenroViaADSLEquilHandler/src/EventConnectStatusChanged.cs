namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 智能笔连接状态改变事件的处理程序
    /// </summary>
    /// <param name="sender">智能笔（<seealso cref="EquilPen"/>）</param>
    /// <param name="isConnected">是否已连接</param>
    public delegate void EventConnectStatusChanged(object sender, bool isConnected);
}
