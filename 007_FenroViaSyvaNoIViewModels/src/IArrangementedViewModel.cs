using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// 已编排视图接口
    /// </summary>
    public interface IArrangementedViewModel
    {
        #region 事件处理

        /// <summary>
        /// 操作按钮事件
        /// </summary>
        event EventHandler<MicroItemEventArgs> OnMicroInfoClick;

        #endregion

        #region 业务逻辑处理

        #endregion

        #region 数据绑定

        #endregion     

    }
}
