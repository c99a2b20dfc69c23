/*
 * Runs the embedded player on top of the shared playback engine, as one instance created the first
 * time it is asked for. PlayNew stops the current lesson and shows the loading panel. On a pool
 * thread it unpacks the lesson, from its local file or from a download, into a fresh temp folder
 * and reads main.json. It then returns to the UI thread to open the lesson through the base class
 * and start playing, full screen if asked. Any failure while unpacking or reading leaves the
 * lesson null, so opening fails and a message box is shown.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using FenroVia.MicroFile.Structure;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// 主窗口内嵌播放器的视图模型
    /// </summary>
    public class PlayerViewModel : PlayViewModelBase
    {
        #region 单例模式

        private static PlayerViewModel _Interaction;

        /// <summary>
        /// 播放器交互层，第一次访问时创建（须在UI线程）
        /// </summary>
        public static PlayerViewModel Interaction
        {
            get
            {
                if (_Interaction == null)
                {
                    _Interaction = new PlayerViewModel();
                }
                return _Interaction;
            }
        }

        private PlayerViewModel()
        {
        }

        #endregion

        #region 属性

        private double controlOpacity = 100;

        /// <summary>
        /// 加载中面板，打开微课时显示
        /// </summary>
        public FrameworkElement PnlIsLoad { get; set; }

        /// <summary>
        /// 播放控制栏的不透明度
        /// </summary>
        public double ControlOpacity
        {
            get { return controlOpacity; }
            set
            {
                controlOpacity = value;
                OnPropertyChanged("ControlOpacity");
            }
        }

        #endregion

        /// <summary>
        /// 打开并播放一个微课：本地的从FilePath解压，已上传的从WkxUrl下载后解压
        /// </summary>
        /// <param name="item">微课项</param>
        /// <param name="isFull">是否全屏播放</param>
        public void PlayNew(WkxItemClass item, bool isFull)
        {
            // Stops the timer, clock and voice, then releases the old mp3, before the new lesson
            // replaces them.
            IsPlay = false;
            CloseLesson();
            MainWindowViewModel.Interaction.SetPlayVisbility(false);
            ShowLoading(true);
            // Each lesson gets its own folder; the main window clears the temp folder at the next
            // start.
            string dir = LocationInfoModel.TempPath + "Play" + DateTime.Now.Ticks.ToString() + "\\";
            ThreadPool.QueueUserWorkItem(s =>
            {
                Media media = null;
                try
                {
                    bool unzipped;
                    if (!string.IsNullOrEmpty(item.FilePath) && File.Exists(item.FilePath))
                    {
                        // A false result from the unzip leaves media null.
                        unzipped = ZipHelper.UnZip(item.FilePath, dir);
                    }
                    else
                    {
                        // Downloads whenever FilePath is empty or names a file that is no longer
                        // there.
                        unzipped = ZipHelper.UnZip(HttpHelper.Interaction.GetStream(item.WkxUrl), dir);
                    }
                    if (unzipped)
                    {
                        media = JsonHelper.JsonSerializer<Media>(File.ReadAllText(dir + "main.json"));
                    }
                }
                catch (Exception)
                {
                }
                // Back on the UI thread, because Open works with the MediaPlayer, the InkCanvas
                // and bound properties.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ShowLoading(false);
                    try
                    {
                        Open(media, dir);
                    }
                    catch (Exception)
                    {
                        // No media, no pages or a missing background all end here.
                        MessageBoxWindow.ShowBox("微课打开失败！");
                        return;
                    }
                    if (isFull)
                    {
                        // Only turns full screen on; when isFull is false, the current full-screen
                        // state is left as it is.
                        IsFull = true;
                    }
                    // If the mp3 is still opening, Resume waits, and Player_MediaReady starts
                    // playback once it is open.
                    IsPlay = true;
                }));
            });
        }

        private void ShowLoading(bool isShow)
        {
            // The panel is optional; without one, loading shows nothing.
            if (PnlIsLoad != null)
            {
                PnlIsLoad.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
