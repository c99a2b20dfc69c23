using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// 本地微课接口
    /// </summary>
    public interface ILocalViewModel
    {
        /// <summary>
        /// 编辑事件
        /// </summary>
        event EventHandler<MicroItemEventArgs> OnEditButtonClick;
    }
}
