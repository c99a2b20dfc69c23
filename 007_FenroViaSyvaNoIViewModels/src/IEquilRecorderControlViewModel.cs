using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// 录制界面视图接口
    /// </summary>
    public interface IEquilRecorderControlViewModel
    {
        #region 事件处理

        /// <summary>
        /// 接收数据事件
        /// </summary>
        event EventHandler<EquilPenEventArgs> OnPenReceived;

        #endregion
    }
}
