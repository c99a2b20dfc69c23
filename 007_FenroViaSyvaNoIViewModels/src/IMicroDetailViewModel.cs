using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// 微课查看接口
    /// </summary>
    public interface IMicroDetailViewModel
    {
        #region 事件处理

        /// <summary>
        /// 微课评含按钮点击
        /// </summary>
        event EventHandler<MicroItemEventArgs> OnMicroSendCommentButtonClick;

        /// <summary>
        /// 播放微课按钮点击
        /// </summary>
        event EventHandler<MicroItemEventArgs> OnMicroShowButtonClick;

        #endregion

        #region 数据绑定

        #endregion

    }
}
