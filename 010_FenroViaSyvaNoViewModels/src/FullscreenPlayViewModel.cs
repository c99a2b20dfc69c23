namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// 全屏播放窗口的视图模型：接着内嵌播放器的位置、音量和播放状态播放同一个微课
    /// </summary>
    public class FullscreenPlayViewModel : PlayViewModelBase
    {
        public FullscreenPlayViewModel()
        {
            // No handler is attached yet, so this only checks the full-screen button.
            IsFull = true;
            TakeOver(PlayerViewModel.Interaction);
        }

        /// <summary>
        /// 关闭当前播放（位置、音量和播放状态保留，交还给内嵌播放器）
        /// </summary>
        public void Close()
        {
            CloseLesson();
        }
    }
}
