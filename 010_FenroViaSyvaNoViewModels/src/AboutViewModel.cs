/*
 * Exposes the entry assembly's version to the About window, raising a change notification through
 * the base class so bound text updates.
 */
using System.Reflection;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// About弹窗模型
    /// </summary>
    public class AboutViewModel : WindowViewModelBase
    {
        private string appVersion;
        public AboutViewModel()
        {
            // GetEntryAssembly is the launched executable, so this is its four-part version, such
            // as 1.2.3.4.
            var str = Assembly.GetEntryAssembly().GetName().Version.ToString();
            AppVersion = str;
        }
        /// <summary>
        /// 程序版本
        /// </summary>
        public  string AppVersion
        {
            get { return appVersion; }
            set
            {
                appVersion = value;
                OnPropertyChanged("AppVersion");
            }
        }
    }
}
