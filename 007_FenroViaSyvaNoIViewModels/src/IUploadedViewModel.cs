using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// 已录制视图接口
    /// </summary>
    public interface IUploadedViewModel
    {
        #region 事件处理
        /// <summary>
        /// 操作按钮事件
        /// </summary>
        event EventHandler<MicroItemEventArgs> OnEditButtonClick;

        /// <summary>
        /// 添加按钮事件
        /// </summary>
        event EventHandler OnOpenSelectWindow;

        #endregion
    }
}
