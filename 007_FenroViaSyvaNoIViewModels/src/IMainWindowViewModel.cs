using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// 主窗体接口
    /// </summary>
    public interface IMainWindowViewModel
    {
        /// <summary>
        /// 用户信息点击事件
        /// </summary>
        event EventHandler OnUserInfoButtonClick;

        /// <summary>
        /// 修改密码点击事件
        /// </summary>
        event EventHandler OnModifyPassWordButtonClick;

        /// <summary>
        /// 登录点击事件
        /// </summary>
        event EventHandler OnLoginButtonClick;

        /// <summary>
        /// 关于点击事件
        /// </summary>
        event EventHandler OnAboutButtonClick;
    }
}
