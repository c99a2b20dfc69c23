using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// 表示媒体播放器播放状态Player的视图Model接口
    /// </summary>
    public interface IPlayerViewModel
    {
        /// <summary>
        /// 全屏事件
        /// </summary>
        event EventHandler OnIsFullChecked;

        /// <summary>
        /// 退出全屏事件
        /// </summary>
        event EventHandler UnIsFullChecked;
    }
}
