/*
 * WPF application class that keeps the program to one running instance and reports unhandled
 * exceptions. OnStartup first subscribes to the AppDomain exception event, then claims a named
 * mutex and exits at once if another process already owns it. Both exception handlers funnel into
 * ShowException, which skips types listed in lstNotHandleEx, logs the rest through LogBase and
 * shows the full exception text in a message box on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

using SyvaNo.Views;
using FenroVia.SyvaNo.Helpers;

namespace SyvaNo.Views
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            Debug();
        }

        /// <summary>
        /// Static so the mutex stays referenced, and so owned, for as long as the process runs.
        /// </summary>
        private static Mutex mutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            bool noRun; 
            // The out flag is true only when this call created the mutex; false means another
            // process holds the same name.
            mutex = new Mutex(true, "PCWKX", out noRun);
            if (!noRun)
            {
                MessageBox.Show("已有一个程序实例运行！", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                // Environment.Exit ends the process immediately, without the normal WPF shutdown.
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// 在UI线程引发的未处理异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (e != null)
            {
                ShowException(e.Exception);
                // Marking the exception handled keeps the application running after a UI-thread
                // exception.
                e.Handled = true;
            }
        }
        /// <summary>
        /// 在其他线程引发的未处理异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e != null)
            {
                // ExceptionObject need not be an Exception; such objects become null and
                // ShowException ignores them.
                Exception ex = e.ExceptionObject as Exception;
                ShowException(ex);
            }
        }
        /// <summary>
        /// 未处理异常处理
        /// </summary>
        /// <param name="ex"></param>
        private void ShowException(Exception ex)
        {
            if (ex != null && NeedHandle(ex))
            {
                // The error is logged before the message is shown, so it is recorded even when the
                // UI step fails or is skipped.
                LogBase.Error("未处理异常！", ex);
                if (!isExiting)
                {
                    // Invoke runs the message box on the UI thread and blocks the calling thread
                    // until the box is dismissed.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        LogBase.Error("程序出现异常", ex);
                        MessageBox.Show("程序发生了未知的错误.请联系管理员，并将此信息发送给管理员！" + Environment.NewLine + ex.ToString());
                    }));
                }
            }
        }
        /// <summary>
        /// 是否要处理的异常
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private bool NeedHandle(Exception ex)
        {
            bool ret = true;
            // Contains matches exact types, so a subclass of a listed type is still handled.
            if (lstNotHandleEx != null && lstNotHandleEx.Contains(ex.GetType()))
            {
                ret = false;
            }
            return ret;
        }

        #region 不需处理的异常类型集合
        /// <summary>
        /// 不需处理的异常类型集合
        /// </summary>
        private List<Type> lstNotHandleEx =
        new List<Type>();
        #endregion 不需处理的异常类型集合

        private bool isExiting = false;

        private static void Debug()
        {
        }
    }
}
