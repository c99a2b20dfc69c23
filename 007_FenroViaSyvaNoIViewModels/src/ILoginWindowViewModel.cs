using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// 登录窗体接口
    /// </summary>
    public interface ILoginWindowViewModel
    {
        /// <summary>
        /// 登录成功事件
        /// </summary>
        event EventHandler OnLoginSuccess;

        /// <summary>
        /// 登录失败事件
        /// </summary>
        event EventHandler<StringEventArgs> OnLoginError;
    }
}
